// Stand-in for A* Pathfinding Project (graph updates): a plain description of an area update; nothing applies it.
using UnityEngine;

namespace Pathfinding
{
    public class GraphUpdateObject
    {
        public Bounds bounds;
        public int setTag;
        public bool modifyTag;

        public GraphUpdateObject(Bounds b)
        {
            bounds = b;
        }
    }
}
