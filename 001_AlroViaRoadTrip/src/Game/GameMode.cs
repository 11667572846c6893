/*
 * An asset describing one game mode: whether it runs as a scene or as its own puzzle scene, which
 * Unity scene that is, its help menu and text id, and tuning values. Read-only properties expose
 * the serialized fields.
 */
using AlroVia.RoadTrip.HelpInfo;
using UnityEngine;

namespace AlroVia.RoadTrip.Game
{
    [CreateAssetMenu(menuName = "AlroVia.RoadTrip/GameMode", 
        fileName = "Assets/Resources/GameModes/gamemode")]
    public class GameMode : ScriptableObject
    {
        public enum EditorTypes
        {
            None,
            ResourcePathEditor,
            SceneModeInfoEditor
        }
        
        [SerializeField] private GameModeType gameModeType;
        [SerializeField] private SceneMode sceneMode;
        [SerializeField] private bool isNightMode;
        [SerializeField] private HelpMenu helpMenu;
        [SerializeField] private string textId;

        [SerializeField] private string unityScene;

        [SerializeField] private string resourceType;
        [SerializeField] private EditorTypes editorTypes;

        /// <summary>
        /// Range only limits the inspector slider, as it also does for maxCount (1 to 5); values
        /// are read as stored in the asset.
        /// </summary>
        [SerializeField, Range(0f, 1f)] private float splitWeighting;
        [SerializeField] private bool altText;
        [SerializeField, Range(1, 5)] private int maxCount;

        public GameModeType GameModeType => gameModeType;
        public SceneMode SceneMode => sceneMode;
        public HelpMenu HelpMenu => helpMenu;
        /// <summary>
        /// GameManager.LoadPuzzleGame loads this scene name for every mode whose type is not Scene.
        /// </summary>
        public string UnityScene => unityScene;
        public EditorTypes EditorType => editorTypes;
        public string ResourceType => resourceType;
        public bool IsNightMode => isNightMode;
        public float SplitWeighting => splitWeighting;
        public bool AltText => altText;
        public string TextId => textId;
        public int MaxCount => maxCount;
    }
}
