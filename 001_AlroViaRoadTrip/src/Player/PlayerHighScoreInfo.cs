/*
 * Serializable record of one high-score entry: name, avatar, score, time and several item counts.
 * Each property reads and writes a private [SerializeField] field, so Unity persists the fields
 * while code uses the properties.
 */
using System;
using UnityEngine;

namespace AlroVia.RoadTrip.Player
{
    /// <summary>
    /// [Serializable] lets entries be stored inside the list that PlayerHighScoresTable serializes.
    /// </summary>
    [Serializable]
    public class PlayerHighScoreInfo
    {
        [SerializeField] private string name;
        [SerializeField] private string avatar;
        [SerializeField] private int score;
        [SerializeField] private float time;
        [SerializeField] private int specialItemCount;
        [SerializeField] private int bonusItemCount;
        [SerializeField] private int maxCount;
        [SerializeField] private int bearCount;
        [SerializeField] private int ninjaCount;

        /// <summary>
        /// Id is an auto-property without [SerializeField] backing, so Unity serialization does not
        /// store it and it comes back null after loading.
        /// </summary>
        public string Id { get; set; }

        public string Name
        {
            get => name;
            set => name = value;
        }

        public int Score
        {
            get => score;
            set => score = value;
        }

        public float Time
        {
            get => time;
            set => time = value;
        }

        public int SpecialItemCount
        {
            get => specialItemCount;
            set => specialItemCount = value;
        }

        public int BonusItemCount
        {
            get => bonusItemCount;
            set => bonusItemCount = value;
        }

        public int MaxCount
        {
            get => maxCount;
            set => maxCount = value;
        }

        public int BearCount
        {
            get => bearCount;
            set => bearCount = value;
        }

        public int NinjaCount
        {
            get => ninjaCount;
            set => ninjaCount = value;
        }

        public string Avatar
        {
            get => avatar;
            set => avatar = value;
        }
    }
}
