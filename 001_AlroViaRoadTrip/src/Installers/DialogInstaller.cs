/*
 * Zenject ScriptableObject installer that holds references to the game's dialogs and the
 * achievement badge and binds each assigned one into the container. InstallBindings sends every
 * field through the private generic BindInstance helper. The helper skips null fields and queues
 * each bound object for injection, so that object's own dependencies are also filled.
 */
using AlroVia.RoadTrip.Controllers;
using UnityEngine;
using Zenject;

namespace AlroVia.RoadTrip.Installers
{
	/// <summary>
	/// The asset menu entry creates this installer as an asset whose default file name points into
	/// the Resources dialogs folder.
	/// </summary>
	[CreateAssetMenu(fileName = "Assets/Resources/Dialogs/dialog_installer", menuName = "AlroVia.RoadTrip/Installers/DialogInstaller")]
	public class DialogInstaller: ScriptableObjectInstaller<DialogInstaller>
	{
		static readonly ILogger log = Debug.unityLogger;

		[SerializeField] DialogMenu dialogMenu;
		[SerializeField] DialogHelp dialogHelp;
		[SerializeField] DialogSceneComplete dialogSceneComplete;
		[SerializeField] DialogSceneEnter dialogSceneEnter;
		[SerializeField] DialogFirstTimeItemFound dialogFirstTimeItemFound;
		[SerializeField] DialogMatchThreeGoal dialogMatchThreeGoal;
		[SerializeField] DialogMiniGameComplete dialogMiniGameComplete;
		[SerializeField] DialogNotification dialogNotification;
		[SerializeField] DialogConfirmation dialogConfirmation;
		[SerializeField] DialogSkip dialogSkip;

		[SerializeField] DialogSettings dialogSettings;
		[SerializeField] DialogSettingsAudio dialogSettingsAudio;
		[SerializeField] DialogSettingsVideo dialogSettingsVideo;
		[SerializeField] DialogSettingsDifficulty dialogSettingsDifficulty;
		[SerializeField] DialogSettingsLanguages dialogSettingsLanguages;

		[SerializeField] DialogRestartOrMap dialogRestartOrMap;

		[SerializeField] DialogSelectPlayer dialogSelectPlayer;
		[SerializeField] DialogNewPlayer dialogNewPlayer;

		[SerializeField] DialogSceneAllSpecialItemsFound dialogSceneAllSpecialItemsFound;
		[SerializeField] DialogSceneAllBonusItemsFound dialogSceneAllBonusItemsFound;
		[SerializeField] DialogRestartSceneLevels dialogRestartSceneLevels;
		[SerializeField] DialogSceneLevelsCompleted dialogSceneLevelsCompleted;
		[SerializeField] DialogHighScores dialogHighScores;

		[SerializeField] DialogAchievementUnlocked dialogAchievementUnlocked;
		[SerializeField] DialogAchievements dialogAchievements;
		/// <summary>
		/// Not a dialog, but it is bound and injected the same way as the dialogs.
		/// </summary>
		[SerializeField] BadgeAchievementUnlocked badgeAchievementUnlocked;

		public override void InstallBindings()
		{
			log.Log(LogType.Log, "DialogInstaller.InstallBindings");
			
			BindInstance(dialogMenu);
			BindInstance(dialogHelp);
			BindInstance(dialogSceneComplete);
			BindInstance(dialogSceneEnter);
			BindInstance(dialogFirstTimeItemFound);
			BindInstance(dialogMatchThreeGoal);
			BindInstance(dialogMiniGameComplete);
			BindInstance(dialogNotification);
			BindInstance(dialogConfirmation);
			BindInstance(dialogSkip);
			
			BindInstance(dialogSettings);

			BindInstance(dialogSettingsLanguages);
			BindInstance(dialogSettingsAudio);
			BindInstance(dialogSettingsVideo);
			BindInstance(dialogSettingsDifficulty);

			BindInstance(dialogRestartOrMap);

			BindInstance(dialogSelectPlayer);
			BindInstance(dialogNewPlayer);

			BindInstance(dialogSceneAllSpecialItemsFound);
			BindInstance(dialogSceneAllBonusItemsFound);
			BindInstance(dialogRestartSceneLevels);
			BindInstance(dialogSceneLevelsCompleted);
			BindInstance(dialogHighScores);

			BindInstance(dialogAchievementUnlocked);
			BindInstance(dialogAchievements);

			BindInstance(badgeAchievementUnlocked);
		}

		/// <summary>
		/// Generic, so each field is bound under its declared field type as the contract; for
		/// example, dialogSkip is bound as DialogSkip.
		/// </summary>
		void BindInstance<TContract>(TContract instance)
		{
			// Unassigned fields are skipped, so no null binding is added for them.
			if (instance == null)
			{
				return;
			}
           
			Container.BindInstance(instance);
			// Binding alone does not inject an instance created outside the container; queuing it
			// makes Zenject fill its injected members during container initialization.
			Container.QueueForInject(instance);
		}
	}
}
