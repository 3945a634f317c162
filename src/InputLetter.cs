using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One letter of the pool under the grid. A tap puts it into the selected word's first empty cell
/// and dims it; a tap on a placed letter takes it back. A used letter (hinted or removed) hides.
/// </summary>
public class InputLetter : MonoBehaviour
{
    static readonly Color placedColor = new Color(1, 1, 1, 0.3f);

    public string answer;
    private GamePanel gamePanel;
    private Letter target;
    private bool hasInput;
    private Text text;
    private Color normalColor;

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void Set(string letter, GamePanel panel)
    {
        answer = letter;
        gamePanel = panel;
        text = transform.Find("Text").GetComponent<Text>();
        normalColor = text.color;
        text.text = letter;
    }

    /// <summary>
    /// Marks the letter used and hides it; ani shrinks it first.
    /// </summary>
    public void SetHasInput(bool ani)
    {
        hasInput = true;
        GetComponent<Button>().interactable = false;
        if (ani)
        {
            transform.DOScale(0f, 0.3f).OnComplete(() =>
            {
                gameObject.SetActive(false);
            });
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public bool isHasInput()
    {
        return hasInput;
    }

    public void OnClick()
    {
        if (hasInput)
        {
            return;
        }
        if (target != null)
        {
            GetBack();
            return;
        }
        target = gamePanel.GetTarget();
        if (target == null)
        {
            return;
        }
        target.inputLetter = this;
        gamePanel.onAnswerLetter.Add(this);
        text.color = placedColor;
        if (gamePanel.needCheckAnswer)
        {
            gamePanel.CheckAnswer(this);
        }
    }

    public void GetBack()
    {
        target.inputLetter = null;
        target = null;
        gamePanel.onAnswerLetter.Remove(this);
        text.color = normalColor;
    }

    /// <summary>
    /// The pool is destroyed when another word is selected; a cell still holding this letter
    /// becomes empty again.
    /// </summary>
    void OnDestroy()
    {
        if (target != null && target.inputLetter == this)
        {
            target.inputLetter = null;
        }
    }
}
