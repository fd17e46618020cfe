/// <summary>
/// A star tier, lowest first: SegmentSpawner shows a point's star when its tier is at or below the
/// chunk's.
/// </summary>
public enum StarType { NONE, SMALL, BIG };
