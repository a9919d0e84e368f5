/*
 * Runs the leaderboard menu. Initialize sets the title from universe data, and OnScoreLoaded
 * builds one row per score by cloning a template row that is hidden when the menu loads.
 * GenerateName builds a random capitalized name from consonant-vowel syllables. ButtonBack unloads
 * the menu through a task queue and releases the click only after the unload has ended.
 */
using Menus.Leaderboards;
using SmartUnity;
using SmartUnity.MenuManagers;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;

namespace Menus
{
    #region Leaderboard
    public class Leaderboard : Menu<Leaderboard>
    {
        /// <summary>
        /// One leaderboard row; Picture defaults to null when no image is given.
        /// </summary>
        public struct Score
        {
            public int Rank;
            public int Value;
            public string User;
            public Texture2D Picture;

            public Score(int _rank, int _value, string _user, Texture2D _picture = null)
            {
                Rank = _rank;
                Value = _value;
                User = _user;
                Picture = _picture;
            }
        }

        [SerializeField] private TMP_Text titleText = null;
        [SerializeField] private Transform contentLeaderboard = null;

        #region
        [SerializeField] private ScoreLeaderboard defaultScoreLeaderboard = null;

        protected override void OnLoadedStart()
        {
            base.OnLoadedStart();

            // The scene's row is kept only as a template for the clones made in OnScoreLoaded, so
            // it is hidden here.
            defaultScoreLeaderboard.gameObject.SetActive(false);
        }

        public static void Initialize(Universes.Data _universeData)
        {
            // Does nothing while no Leaderboard instance exists.
            if (!instanceTyped)
                return;

            // For example, a title of "Forest" gives "FOREST LEADERBOARD".
            instanceTyped.titleText.text = _universeData.Title.ToUpper() + " LEADERBOARD";
        }

        public static string GenerateName()
        {
            // Random.Range with ints excludes the upper bound, so a name has 2 or 3
            // consonant-vowel syllables.
            int syllableCount = UnityEngine.Random.Range(2, 4);

            string[] consonants =
            {
            "b", "c", "d", "f", "g", "h",
            "j", "k", "l", "m", "l", "n",
            "p", "q", "r", "s", "sh", "zh",
            "t", "v", "w", "x"
             };

            string[] vowels = { "a", "e", "i", "o", "u", "ae", "y" };
            string generatedName = "";

            // Syllables always pair a consonant with a vowel, so picks of "sh", "ae", "b", "o"
            // produce "Shaebo".
            generatedName += consonants.RandomItem();
            generatedName += vowels.RandomItem();

            // Starts at 1 because the first syllable is added above.
            for (int i = 1; i < syllableCount; i++)
            {
                generatedName += consonants.RandomItem();
                generatedName += vowels.RandomItem();
            }

            // Only the first letter is upper-cased. A "sh" or "zh" start becomes "Sh" or "Zh".
            char firstChar = generatedName.First();
            generatedName = firstChar.ToString().ToUpper() + generatedName.Substring(1);

            return generatedName;
        }

        #region Callback
        private void OnScoreLoaded(List<Score> _scores)
        {
            foreach (Score score in _scores)
            {
                // The template is hidden at load, so each copy must be activated. It is parented
                // with worldPositionStays false so it takes the content's layout.
                ScoreLeaderboard scoreLeaderboard = Instantiate(defaultScoreLeaderboard);

                scoreLeaderboard.gameObject.SetActive(true);
                scoreLeaderboard.transform.SetParent(contentLeaderboard, false);
                scoreLeaderboard.transform.localScale = Vector3.one;

                // Rank and value are passed as plain digit strings with no padding.
                scoreLeaderboard.Set(score.Rank.ToString(), score.User, score.Value.ToString(), score.Picture);
            }

            // The animator is triggered even for an empty list.
            animator.SetTrigger("ScoreLoaded");
        }
        #endregion
        #endregion

        #region Button
        public void ButtonBack()
        {
            // The click callback is held until the task queue ends, so the click is not released
            // while the menu is still unloading.
            EventSystemManager.Click(_callback =>
            {
                TaskQueue taskQueue = new TaskQueue();

                taskQueue.AddTaskCondition(_task =>
                {
                    // The task completes when the unloader invokes its Condition action at the end
                    // of the unload, which then fires Ended.
                    Unloader.AtEnd(_task.Condition()).Start();
                });

                taskQueue.Ended += () =>
                {
                    _callback.Invoke();
                };

                taskQueue.Start();
            }, .2f);
        }
        #endregion
    }
    #endregion
}
