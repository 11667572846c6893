/*
 * Asset listing a puzzle's starting blocks, one LayoutInfo each with prefab and grid cell;
 * Board.Populate reads the list in order and numbers blocks from 1 in that order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.BlockSlide
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/BlockSlide/Layout", fileName = "Assets/Resources/MiniGames/BlockSlide/blockslide_00")]
    public class BlockSlideLayout : MiniGameLayoutBase
    {
        // ******************************************
        public List<LayoutInfo> GridLayout => gridLayout;

        // ******************************************
        [SerializeField] private List<LayoutInfo> gridLayout = new List<LayoutInfo>();


    }
}
