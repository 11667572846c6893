/*
 * Serializable graph node identified by index, with neighbours stored as integer indices above and
 * below. The constructor creates both lists empty, and IsActive starts true but is not a
 * serialized field.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Solitaire
{
	[System.Serializable]
	public class GraphNode
	{
		[SerializeField]
		private int index;

		[SerializeField]
		private List<int> nodesAbove;

		[SerializeField]
		private List<int> nodesBelow;

		public GraphNode(int index)
		{
			IsActive = true;
			this.index = index;
			nodesAbove = new List<int>();
			nodesBelow = new List<int>();
		}

		public bool IsActive { get; set; }

		public int Index
		{
			get { return index; }
			set { index = value; }
		}

		public List<int> NodesAbove
		{
			get { return nodesAbove; }
			set { nodesAbove = value; }
		}

		public List<int> NodesBelow
		{
			get { return nodesBelow; }
			set { nodesBelow = value; }
		}
	}
}
