/*
 * A ScriptableObject asset that holds one match-3 level: grid cell types, board pieces, drop
 * points, selectable tile types, hint cells, goal and help menu. Setup passes the targets and tile
 * target infos to the goal. The grid is stored as a flat row-major list, so GetGridLayoutInfo
 * relies on CreateGridLayout having filled it with maxCols columns per row. The remaining methods
 * edit the lists in place.
 */
using System.Collections.Generic;
using System.Linq;
using AlroVia.RoadTrip.HelpInfo;
using AlroVia.RoadTrip.MiniGames.Match3.Goals;
using UnityEngine;

namespace AlroVia.RoadTrip.MiniGames.Match3
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/Match3/Tile Layout", fileName = "Assets/Resources/MiniGames/Match3/match3_00")]
    public class Match3Layout : MiniGameLayoutBase
    {
        [SerializeField] GoalTargets targets = new GoalTargets();
        [SerializeField] private GoalBase goal;
        [SerializeField] private TileTypes tileTypes;
        [SerializeField] private List<TileTargetInfo> tileTargetInfos = new List<TileTargetInfo>();

        [SerializeField] private List<GridLayoutInfo> gridLayout = new List<GridLayoutInfo>();
        [SerializeField] private List<BoardLayoutInfo> boardLayout = new List<BoardLayoutInfo>();
        [SerializeField] private List<LayoutInfo> dropsLayout = new List<LayoutInfo>();
        [SerializeField] private List<string> selectedTileTypes = new List<string>();

        [SerializeField] private bool animateDropIn;
        [SerializeField] private bool fillEmptyPrePopulate;
        [SerializeField] private bool tutorialHint;

        [SerializeField] private int maxRows;
        [SerializeField] private int maxCols;

        [SerializeField] private LayoutInfo hintA;
        [SerializeField] private LayoutInfo hintB;
       [SerializeField] private HelpMenu helpMenu;

        public bool HasTutorialHint => tutorialHint;
        public List<TileTargetInfo> TileTargetInfos => tileTargetInfos;

        public List<BoardLayoutInfo> BoardLayout => boardLayout;
        public List<GridLayoutInfo> GridLayout => gridLayout;
        public List<LayoutInfo> DropsLayout => dropsLayout;
        public int MaxRows => maxRows;
        public int MaxCols => maxCols;

        public bool AnimateDropIn => animateDropIn;
        public bool FillEmptyPrePopulate => fillEmptyPrePopulate;
        public GoalBase Goal => goal;
        public TileTypes LayoutTileTypes => tileTypes;
        public LayoutInfo HintA => hintA;
        public LayoutInfo HintB => hintB;
        public HelpMenu HelpMenu => helpMenu;

        public void Setup()
        {
            goal.Setup(targets, tileTargetInfos);
        }


        public List<TileTypeInfo> GetSelectedTileTypeInfos()
        {
            // Only the names listed in selectedTileTypes are resolved through the TileTypes asset,
            // and ToList returns a fresh list.
            return tileTypes.GetTypeInfos(selectedTileTypes).ToList();
        }

        public BoardLayoutInfo GetBoardLayoutInfo(int row, int col)
        {
            // SingleOrDefault returns the default when no entry sits at the cell and throws if two
            // entries share a row and column, so entries must not be duplicated.
            return boardLayout.SingleOrDefault((info) => info.Row == row && info.Col == col);
        }

        public GridLayoutInfo GetGridLayoutInfo(int row, int col)
        {
            // This is a row-major index: with maxCols 8, row 2 col 3 maps to 2*8+3 = 19. It
            // matches CreateGridLayout only when that was called with cols equal to maxCols; if
            // the list is too short, this throws ArgumentOutOfRangeException.
            int index = row * maxCols + col;
            return gridLayout[index];
        }

        public void CreateGridLayout(int rows, int cols)
        {
            // Earlier entries are dropped, so any edited tile types are lost and every cell starts
            // again as Normal.
            gridLayout.Clear();

            for (int row = 0; row < rows; row++)
            {
                for (int col = 0; col < cols; col++)
                {
                    gridLayout.Add(new GridLayoutInfo
                    {
                        Row = row,
                        Col = col,
                        TileType = GridTileType.Normal
                    });
                }
            }
        }

        public void SortBoardLayout()
        {
            // Replaces the list with a new one sorted by row, then column. For example,
            // (1,0),(0,2),(0,1) becomes (0,1),(0,2),(1,0).
            boardLayout = boardLayout.OrderBy((info) => info.Row)
                .ThenBy((info) => info.Col)
                .ToList();
        }

        public void AutoCreateDrops(int row)
        {
            // Replaces all drops with one per column on the given row, covering columns 0 to
            // maxCols-1.
            dropsLayout.Clear();

            for (int col = 0; col < maxCols; col++)
            {
                dropsLayout.Add(new LayoutInfo
                {
                    Col = col,
                    Row = row
                });
            }
        }

        public void SetAll(GridTileType tileType)
        {
            foreach (var info in gridLayout)
            {
                info.TileType = tileType;
            }
        }

        public void SwitchTypes(GridTileType from, GridTileType to)
        {
            // The filter is lazy and runs during the loop. Changing an entry's TileType does not
            // change the list itself, so each matching entry is visited once.
            var items = gridLayout.Where((info) => info.TileType.Equals(from));
            foreach(var info in items)
            {
                info.TileType = to;
            }
        }
    }
}
