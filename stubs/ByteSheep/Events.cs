// Stand-in for the ByteSheep events package: three scripts import the namespace and call nothing in it.
namespace ByteSheep.Events { }
