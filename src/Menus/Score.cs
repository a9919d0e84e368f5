/*
 * Drives the in-game score readout. Each frame in game mode, it hands score changes to a pool of
 * count-up slots, and it sets the animator's best-score flag once the saved best is beaten. Static
 * entry points switch between game, death, rewind and replay modes through instanceTyped, and do
 * nothing when it is unset. StartModeGame must run before game-mode updates so the saved best and
 * the shown score are loaded. NoBonus slides the score group with an iTween value tween, and the
 * SpeedUp methods only set animator parameters.
 */
using Cores;
using Cores.Saves;
using SmartUnity.MenuManagers;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Utils.Behaviours;
using SmartUnity;

namespace Menus
{
    public class Score : Menu<Score>
    {
        Cores.Game game;
        Core core;

        /// <summary>
        /// Each value is sent to the animator's "Mode" integer as Awake=0, Game=1, Death=2, so
        /// reordering changes what the animator receives.
        /// </summary>
        enum Modes { Awake, Game, Death }
        Modes mode;

        [SerializeField] List<AddScore> addScores = new List<AddScore>();
        [SerializeField] float addScoreDuration = .5f;

        [SerializeField] TMPro.TMP_Text gameScore;
        [SerializeField] TMPro.TMP_Text highscore;

        /// <summary>
        /// top is the universe's saved best; newTop means the best-score flag needs no further
        /// raising during this run.
        /// </summary>
        int top;
        bool newTop;

        public static Vector3 ScorePosition
        {
            get
            {
                // With no instance, callers get the world origin instead of an exception.
                if (!instanceTyped)
                    return Vector3.zero;

                return instanceTyped.gameScore.transform.position;
            }
        }

        /// <summary>
        /// StartModeGame and StartModeReplay overwrite this from game.Score, and Update only reads
        /// it in game mode, so the -1 start is never compared.
        /// </summary>
        int gameScoreDisplay = -1;

        [SerializeField] SmartLanguages.LanguageData smartLanguageNewHighscore;
        [SerializeField] SmartLanguages.LanguageData smartLanguageHighscore;

        [SerializeField] GameObject bonusMultiplicatorIcon;
        bool bonusMultiplicator;

        [SerializeField] RectTransform scoreGroupRectTransform;
        [SerializeField] RectTransform canvasTransform;
        [SerializeField] float widthMin = 800;
        [SerializeField] float widthMax = 1100;
        [SerializeField] float moveMin = -300;
        [SerializeField] float moveMax = -200;
        /// <summary>
        /// NoBonus recomputes this from the canvas width before starting the tween.
        /// </summary>
        float move = 350;

        [SerializeField] Transform powerPosition;
        public static Vector3 PowerPosition
        {
            get
            {
                if (!instanceTyped)
                    return Vector3.zero;
                return instanceTyped.powerPosition.position;
            }
        }

        [SerializeField] LayoutElement layoutElementScoreBuffer;

        public void Awake()
        {
            base.Awake();

            game = Cores.Game.Instance;
            core = Cores.Core.Instance;

            // Update shows the icon again once game.BonusMultiplicator differs from the cached
            // bonusMultiplicator, which starts false.
            bonusMultiplicatorIcon.SetActive(false);
        }

        public void Update()
        {
            if (mode == Modes.Game)
            {
                // Each change queues one count-up slot for the difference, so a jump from 40 to 55
                // shows "+15" and then sets the text to 055 once that slot's callback runs. While
                // every slot is busy the change waits, and a later frame carries the full total.
                if (gameScoreDisplay != game.Score && AddScore(game.Score - gameScoreDisplay, game.Score))
                {
                    gameScoreDisplay = game.Score;
                }

                // This fires once per run: with top 120, reaching 121 raises the flag, and newTop
                // blocks repeats.
                if (!newTop && game.Score > top)
                {
                    newTop = true;

                    animator.SetBool("BestScore", true);
                }
            }

            // This runs in every mode, not only Game.
            if (bonusMultiplicator != game.BonusMultiplicator)
            {
                bonusMultiplicator = game.BonusMultiplicator;
                bonusMultiplicatorIcon.SetActive(bonusMultiplicator);
            }
        }

        public static void GoToModeGame()
        {
            if (!instanceTyped)
                return;

            instanceTyped.StartModeGame();
        }

        void StartModeGame()
        {
            mode = Modes.Game;

            // The best is read by universe ID, so each universe compares against its own record.
            top = Manager.SaveUniverse.GetUniverseSave(core.CurrentUniverse.UniversData.ID).BestScore;
            gameScoreDisplay = game.Score;

            // "000" pads to three digits, so 7 shows as 007; larger scores keep all their digits.
            gameScore.text = gameScoreDisplay.ToString("000");

            // This undoes the ignoreLayout set by NoBonus.
            layoutElementScoreBuffer.ignoreLayout = false;

            SpeedUpHide();

            // With no saved best (0), or a score already above it, newTop is set without touching
            // the animator, so Update never raises BestScore this run.
            if (top == 0 || top < game.Score)
            {
                newTop = true;

                return;
            }

            newTop = false;

            animator.SetBool("BestScore", false);
        }

        public static void GoToModeDeath()
        {
            if (!instanceTyped)
                return;

            instanceTyped.StartModeDeath();
        }

        void StartModeDeath()
        {
            mode = Modes.Death;
            animator.SetInteger("Mode", (int)mode);

            // With top 80 and a score of 95, the new-highscore text shows alone; with a score of
            // 80, it reads the localized label plus " 80", because ties do not count.
            if (top < game.Score)
            {
                highscore.text = smartLanguageNewHighscore.GetInLanguage(Manager.SaveSetting.Language);
                animator.SetBool("BestScore", true);

                return;
            }

            highscore.text = smartLanguageHighscore.GetInLanguage(Manager.SaveSetting.Language) + " " + top.ToString();
        }

        public static void GoToModeRewind()
        {
            if (!instanceTyped)
                return;

            instanceTyped.StartModeRewind();
        }

        void StartModeRewind()
        {
            // Only the mode changes here; the shown score and top are kept, so Update resumes from
            // the current display.
            mode = Modes.Game;
            animator.SetInteger("Mode", (int)mode);
        }

        public static void GoToModeReplay()
        {
            if (!instanceTyped)
                return;

            instanceTyped.StartModeReplay();
        }

        void StartModeReplay()
        {
            mode = Modes.Game;
            gameScoreDisplay = game.Score;

            gameScore.text = gameScoreDisplay.ToString("000");

            animator.SetTrigger("ModeDirect");
            animator.SetInteger("Mode", (int)mode);
            animator.SetTrigger("BestScoreDirect");
            animator.SetBool("BestScore", false);

            // This returns the score group to zero, undoing the offset applied by NoBonus.
            scoreGroupRectTransform.anchoredPosition = Vector2.zero;
        }

        private bool AddScore(int _addScore, int _displayScore)
        {
            foreach (AddScore addScore in addScores)
            {
                if (!addScore.Activate)
                {
                    // The lambda captures _displayScore, so the text shows the total from the
                    // moment the slot was queued.
                    addScore.Display(_addScore, addScoreDuration, () => { gameScore.text = _displayScore.ToString("000"); });

                    // Only the first idle slot is used.
                    return true;
                }
            }

            // Every slot is busy: the caller keeps the change for a later frame.
            return false;
        }

        public static void NoBonus()
        {
            if (!instanceTyped)
                return;

            // With a width of 950: (950-800)/(1100-800)=0.5, so move = Lerp(-300,-200,0.5) = -250;
            // Clamp01 pins widths outside the range to the ends.
            float _widthPourcent = Mathf.Clamp01((instanceTyped.canvasTransform.rect.width - instanceTyped.widthMin) / (instanceTyped.widthMax - instanceTyped.widthMin));

            instanceTyped.move = Mathf.Lerp(instanceTyped.moveMin, instanceTyped.moveMax, _widthPourcent);

            instanceTyped.layoutElementScoreBuffer.ignoreLayout = true;

            // The position is read before the anchors and pivot change, then re-centred with x
            // zeroed, so the tween starts from the old y.
            instanceTyped.b_scoreStartPosition = instanceTyped.scoreGroupRectTransform.anchoredPosition;

            instanceTyped.scoreGroupRectTransform.anchorMin = new Vector2(.5f, .5f);
            instanceTyped.scoreGroupRectTransform.anchorMax = new Vector2(.5f, .5f);
            instanceTyped.scoreGroupRectTransform.pivot = new Vector2(.5f, .5f);

            instanceTyped.b_scoreStartPosition.x = 0;

            instanceTyped.scoreGroupRectTransform.anchoredPosition = instanceTyped.b_scoreStartPosition;

            // iTween calls the two handlers by name on this GameObject, passing an eased value
            // from 0 to 1 over 0.25 s; renaming them silently breaks the move.
            iTween.ValueTo(instanceTyped.gameObject, iTween.Hash("from", 0f,
                                                                 "to", 1f,
                                                                 "time", 0.25f,
                                                                 "easetype", iTween.EaseType.easeInOutCubic,
                                                                 "onupdate", "MoveScoreOnUpdate",
                                                                 "oncomplete", "MoveScoreOnComplete"));
        }

        Vector2 b_scoreStartPosition;
        void MoveScoreOnUpdate(float _value)
        {
            // With move -250, a value of 0.5 puts y 125 units below its start.
            scoreGroupRectTransform.anchoredPosition = new Vector2(b_scoreStartPosition.x, b_scoreStartPosition.y + _value * move);
        }

        void MoveScoreOnComplete()
        {
            // Setting the exact end point means the final position does not depend on the last
            // eased update.
            scoreGroupRectTransform.anchoredPosition = new Vector2(b_scoreStartPosition.x, b_scoreStartPosition.y + move);
        }

        public static void SpeedUpShow(int _foodLeft)
        {
            if (!instanceTyped)
                return;

            // The number of food items left is passed to the animator for display.
            instanceTyped.animator.SetBool("SpeedUp", true);
            instanceTyped.animator.SetInteger("SpeedUpNumber", _foodLeft);
        }

        public static void SpeedUpReach()
        {
            if (!instanceTyped)
                return;

            // Clears the flag and the count; SpeedUpHide below also fires an instant-hide trigger
            // and is what StartModeGame calls.
            instanceTyped.animator.SetBool("SpeedUp", false);
            instanceTyped.animator.SetInteger("SpeedUpNumber", 0);
        }

        public static void SpeedUpHide()
        {
            if (!instanceTyped)
                return;

            instanceTyped.animator.SetBool("SpeedUp", false);
            instanceTyped.animator.SetTrigger("SpeedUpInstantHide");
        }
    }
}
