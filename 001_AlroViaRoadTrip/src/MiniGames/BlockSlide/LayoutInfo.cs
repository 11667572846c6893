/*
 * Serialized placement of one block in a layout: the prefab to use and its starting column and
 * row, with setters open only to subclasses and the same assembly.
 */
using System;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.BlockSlide
{
    [Serializable]
    public class LayoutInfo
    {
        // ***********************************************************
        public int Col { get => col; protected internal set => col = value; }
        public int Row { get => row; protected internal set => row = value; }
        public Block Prefab { get => prefab; protected internal set => prefab = value; }

        // ***********************************************************
        [SerializeField] private Block prefab;
        [SerializeField] protected int col;
        [SerializeField] protected int row;
    }
}
