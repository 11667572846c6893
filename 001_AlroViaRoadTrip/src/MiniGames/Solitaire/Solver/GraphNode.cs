/*
 * Fixed holder of a node's index and the indices of the nodes above and below it. The lists passed
 * in are stored by reference, not copied, so later changes by their owner show through.
 */
using System.Collections.Generic;

namespace AlroVia.RoadTrip.MiniGames.Solitaire.Solver
{
    public class GraphNode
    {
        private readonly int index;

        private readonly List<int> nodesAbove;
        
        private readonly List<int> nodesBelow;
        
        public GraphNode(int index, List<int> nodesAbove, List<int> nodesBelow)
        {
            this.index = index;
            this.nodesAbove = nodesAbove;
            this.nodesBelow = nodesBelow;
        }

        public int Index => index;

        public List<int> NodesAbove => nodesAbove;

        public List<int> NodesBelow => nodesBelow;
    }
}
