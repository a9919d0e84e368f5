/*
 * Fills one leaderboard row with rank, user name and score text, plus an optional picture.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Menus.Leaderboards
{
    public class ScoreLeaderboard : MonoBehaviour
    {
        [SerializeField]
        private TMP_Text rankText = null;
        [SerializeField]
        private TMP_Text userText = null;
        [SerializeField]
        private TMP_Text scoreText = null;
        [SerializeField]
        private RawImage pictureRawImage = null;

        public void Set(string _rank, string _user, string _score, Texture2D _picture)
        {
            rankText.text = _rank;
            userText.text = _user;
            scoreText.text = _score;

            // A null picture leaves the RawImage's current texture in place.
            if (_picture != null)
                pictureRawImage.texture = _picture;
        }
    }
}
