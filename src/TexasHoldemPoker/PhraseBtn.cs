using UnityEngine;
using UnityEngine.UI;

namespace TexasHoldemPoker
{
    /// <summary>One stock phrase in the social panel: clicking it chooses it; the choice box marks the chosen one.</summary>
    public class PhraseBtn : MonoBehaviour
    {
        [SerializeField]
        private string mPhrase;
        [SerializeField]
        private Button mPhraseButton;
        [SerializeField]
        private Text mPhraseText;
        [SerializeField]
        private GameObject mChoiceBox;

        public string PhraseStr => mPhrase;

        private void Start()
        {
            mPhraseText.text = mPhrase;
            mPhraseButton.onClick.AddListener(() =>
            {
                SocialPanel.instance.ChoicePhrase(mPhrase);
            });
        }

        public void SetChoiceBoxImageAction(bool action)
        {
            mChoiceBox.SetActive(action);
        }
    }
}
