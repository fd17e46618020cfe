/*
 * Builds a climbing track from inspector data. It runs from a vertical lead-in at the start lane,
 * through slanted segments to each bend point, to a vertical run-out at the end lane; each segment
 * is one unit high, stacked from local height 0. Awake creates the segments and a LineRenderer
 * path through the same bends, and registers the line with TimeKeeper. Start then places a
 * collectable or the stars.
 */
using System.Collections.Generic;
using UnityEngine;

public class SegmentSpawner : MonoBehaviour {

	public GameObject segmentPrefab;
	public Material lineMaterial;

	public enum Style { NONE, SLOPE, ZIGZAG };
	public enum Difficulty { EASY, MEDIUM, HARD };
	public enum Lane { LEFT, MIDDLE, RIGHT };

	/// <summary>
	/// One lead-in, one segment into each point, one out of the last point and one run-out: 4
	/// points give 7.
	/// </summary>
	public int SegmentCount {
		get {
			if ( pointData.Count > 0 ) {
				return pointData.Count + 3;
			}
			return 2;
		}
	}
	public Style style;
	public Difficulty difficulty;
	/// <summary>
	/// A point's star is placed only when its type is not NONE and not above this setting, by enum
	/// order.
	/// </summary>
	public StarType stars;

	private float startPoint;
	public Lane start;

	private float endPoint;
	public Lane end;

	/// <summary>
	/// Bend points in climbing order; point i sits at local height i + 2.
	/// </summary>
	public List<SegmentInfo> pointData;

	[HideInInspector]
	public List<SegmentMutator> segments;

	void Awake () {
		segments = new List<SegmentMutator> ();
		List<Vector3> linePoints = new List<Vector3> ();

		lineRenderer = gameObject.AddComponent<LineRenderer>();
		lineRenderer.material = lineMaterial;
		lineRenderer.widthMultiplier = 0.1f;
		lineRenderer.numCornerVertices = 8;
        
        // TimeKeeper.Instance must already exist, so TimeKeeper's Awake has to run before this
        // one.
        TimeKeeper.Instance.RegisterLine(lineRenderer);
        
        float z = 0;
		UpdateEndPoints ();
		AddSegment (0, startPoint, startPoint);
		linePoints.Add (transform.position + new Vector3 (startPoint, 0, z));

		float height = 1;
		for ( int i = 0; i < pointData.Count; i++ ) {
			if ( i == 0 ) {
				// first part
				AddSegment (height, startPoint, pointData [i].x, pointData[i].star != StarType.NONE && pointData[i].star <= stars);
				if ( pointData.Count > 1 ) {
                    // Works out to 0.95 of the start plus 0.05 of the first point, keeping the
                    // corner close to the lane.
                    float x1 = (startPoint*0.9f + pointData[i].x*0.1f + startPoint) * 0.5f;
                    linePoints.Add (transform.position + new Vector3 (startPoint, height - 0.2f, z));
					linePoints.Add (transform.position + new Vector3 (x1, height, z));
					linePoints.Add (transform.position + new Vector3 (startPoint*0.8f + pointData[i].x*0.2f, height + 0.2f, z));
				}
				height++;
			}

			if ( i < pointData.Count - 1 ) {
				// middle
				AddSegment (height, pointData[i].x, pointData[i+1].x, pointData[i+1].star != StarType.NONE && stars != StarType.NONE && pointData[i+1].star <= stars);

				float lastX = startPoint;
				if ( i > 0 ) {
					lastX = pointData [i - 1].x;
				}
				// The average of the points 0.2 along each neighbouring segment, then halved
				// toward point i. For lastX 0, x 4 and next 4, this gives (3.2 + 4) / 2 = 3.6,
				// then (3.6 + 4) / 2 = 3.8.
				float x2 = ((lastX * 0.2f + pointData[i].x * 0.8f + (pointData[i].x * 0.8f + pointData[i+1].x*0.2f)) * 0.5f + pointData[i].x) * 0.5f;
                // Each bend gets three points, 0.2 below, at and 0.2 above its height, so the line
                // turns gradually.
                linePoints.Add (transform.position + new Vector3 (lastX * 0.2f + pointData[i].x*0.8f, height - 0.2f, z));
				linePoints.Add (transform.position + new Vector3 (x2, height, z));           
				linePoints.Add (transform.position + new Vector3 (pointData[i].x*0.8f+pointData[i+1].x*0.2f, height + 0.2f, z));
			} else {
				// ending
				AddSegment (height, pointData[i].x, endPoint);

				// With a single entry there is no previous point, so the start lane stands in.
				float lastX = startPoint;
				if ( i > 0 ) {
					lastX = pointData [i - 1].x;
				}
				float x2 = ( ( lastX * 0.2f + pointData[i].x*0.8f + ( pointData[i].x*0.8f + endPoint*0.2f ) ) * 0.5f + pointData[i].x ) * 0.5f;
				linePoints.Add (transform.position + new Vector3 (lastX*0.2f + pointData[i].x*0.8f, height - 0.2f, z));
				linePoints.Add (transform.position + new Vector3 (x2, height, z));
				linePoints.Add (transform.position + new Vector3 (pointData[i].x*0.8f+endPoint*0.2f, height + 0.2f, z));
			}
			height++;
		}

		AddSegment (height, endPoint, endPoint);
		if ( pointData.Count > 1 ) {
			float x3 = ( ( pointData[pointData.Count-1].x * 0.2f + endPoint*0.8f + ( endPoint*0.8f + endPoint*0.2f ) ) * 0.5f + endPoint ) * 0.5f;
			linePoints.Add (transform.position + new Vector3 (pointData[pointData.Count-1].x*0.2f + endPoint*0.8f, height - 0.2f, z));
			linePoints.Add (transform.position + new Vector3 (x3, height, z));
			linePoints.Add (transform.position + new Vector3 (endPoint, height + 0.2f, z));         
		}
		// Top of the run-out: height pointData.Count + 3 when there are points.
		linePoints.Add (transform.position + new Vector3 (endPoint, height + 1, z));


		lineRenderer.positionCount = linePoints.Count;
		lineRenderer.SetPositions (linePoints.ToArray ());
	}

	/// <summary>
	/// Places a holder at the segment's midpoint, at z 1, and parents the prefab to it, tilted
	/// toward endX and stretched along y to the slanted length.
	/// </summary>
	void AddSegment (float startHeight, float startX, float endX, bool showStar = false) {
		GameObject holder = new GameObject ("Segment Holder");
		holder.transform.position = transform.position + new Vector3 ((startX + endX)*0.5f, startHeight + 0.5f, 1);
		holder.transform.parent = transform;

		// Vector2.Angle is unsigned, so the axis picks the side of the tilt. A shift from 0 to 4
		// tilts about 76 degrees, over a length of sqrt(17), about 4.12.
		Quaternion angle = Quaternion.AngleAxis(Vector2.Angle(Vector2.up, new Vector2(endX - startX, 1f)), startX > endX ? Vector3.forward : Vector3.back);

		float height = ( new Vector2 (endX - startX, 1) ).magnitude;
		GameObject newSegment = Instantiate (segmentPrefab, holder.transform.position, angle);
		newSegment.transform.parent = holder.transform;
		newSegment.transform.localScale = new Vector3 (1, height, 1);

		SegmentMutator mutator = newSegment.GetComponent<SegmentMutator> ();
		// The order in segments matches the build order, so AddStar can reach the segment that
		// ends at point i, after the flat lead-in, as segments[i + 1].
		segments.Add (mutator);
	}

    public GameObject starPrefab;
    public GameObject collectable;

	void Start () {
        if (collectable != null) {
            // Integer division picks the middle point: 5 points give index 2, placed at that
            // point's height 4.
            int collectableInd = pointData.Count / 2;
            Instantiate(collectable, transform.position + new Vector3(pointData[collectableInd].x, collectableInd+2), Quaternion.identity);
        }
        else {
            // With a collectable set, no stars are placed; with stars NONE there are none to
            // place.
            if (stars == StarType.NONE)
                return;   
            
            float height = 1;
            for (int i = 0; i < pointData.Count; i++) {
                // Each point k gets one AddStar call at its height k + 2: point 0 here, later
                // points through the i + 1 call below.
                if (i == 0) {
                    AddStar (pointData[i].x, height + 1, i);
                    height++;
			    }
                if (i < pointData.Count - 1) {
                    AddStar (pointData[i + 1].x, height + 1, i + 1);
			    }
                height++;
		    }
        }
	}

    private LineRenderer lineRenderer;
    
	void AddStar (float x, float y, int i) {
		bool shouldPickUp = pointData[i].star != StarType.NONE && pointData[i].star <= stars;
		if ( shouldPickUp ) {
			GameObject newStar = Instantiate (starPrefab, transform.position + new Vector3 (x, y), Quaternion.identity);
			// segments[i + 1] is the segment ending at point i, so the star moves with that
			// segment's holder.
			newStar.transform.parent = segments [i + 1].transform.parent;
			segments[i + 1].Star = newStar;
			segments [i + 1].HasStar = true;
		}
	}

	float laneOffset = 4;

	/// <summary>
	/// LEFT maps to -laneOffset and RIGHT to +laneOffset; any other lane gives 0.
	/// </summary>
	void UpdateEndPoints () {
		switch ( start ) {
		case Lane.LEFT:
			startPoint = -laneOffset;
			break;
		case Lane.RIGHT:
			startPoint = laneOffset;
			break;
		default:
			startPoint = 0;
			break;
		}

		switch ( end ) {
		case Lane.LEFT:
			endPoint = -laneOffset;
			break;
		case Lane.RIGHT:
			endPoint = laneOffset;
			break;
		default:
			endPoint = 0;
			break;
		}
	}

	void OnDestroy () {
        TimeKeeper.Instance.DeregisterLine(lineRenderer);
	}

	void OnDrawGizmos () {
		// Recomputed because gizmos draw in the editor, where lanes change without Awake running.
		UpdateEndPoints ();
		Gizmos.color = Color.red;
		Gizmos.matrix = Matrix4x4.TRS (transform.position, transform.rotation, transform.localScale);

		float height = 0;
		AddGizmoSegment (0, startPoint, startPoint, StarType.NONE);
		height++;
		for ( int i = 0; i < pointData.Count; i++ ) {
			Gizmos.color = Color.red;
			if ( i == 0 ) {
				AddGizmoSegment (height, startPoint, pointData[i].x, pointData[i].star);
				height++;
			}

			if ( i < pointData.Count - 1 ) {
				AddGizmoSegment (height, pointData[i].x, pointData[i+1].x, pointData[i+1].star);
			} else {
				AddGizmoSegment (height, pointData[i].x, endPoint, StarType.NONE);
			}
			height++;
		}

		AddGizmoSegment (height, endPoint, endPoint, StarType.NONE);
	}

	/// <summary>
	/// The sphere at the segment's top marks a star: yellow for SMALL, red for BIG. It ignores the
	/// track's stars setting.
	/// </summary>
	void AddGizmoSegment (float startHeight, float startX, float endX, StarType starType) {
		Gizmos.color = Color.red;
		Gizmos.DrawLine (new Vector3 (startX, startHeight), new Vector3 (endX, startHeight + 1));

		if ( starType == StarType.SMALL ) {
			Gizmos.color = Color.yellow;
		} else if ( starType == StarType.BIG ) {
			Gizmos.color = Color.red;
		}
		if ( starType != StarType.NONE ) {
			Gizmos.DrawSphere (new Vector3 (endX, startHeight + 1), 0.2f);
		}
	}
}
