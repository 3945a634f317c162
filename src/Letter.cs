using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// One grid cell. A crossing cell belongs to two words: firstword and secondWord, in the order
/// they were Set. The child "Text" shows the hinted or solved letter, else the placed pool letter.
/// </summary>
public class Letter : MonoBehaviour
{
    public enum LetterState
    {
        empty,
        hasAnswer,
    }

    static readonly Color emptyColor = new Color(1, 1, 1, 1);
    static readonly Color selectedColor = new Color(1, 0.85f, 0.4f, 1);
    static readonly Color answerColor = new Color(0.55f, 0.85f, 0.45f, 1);

    public string firstword;
    public string secondWord;
    public string currectletter;
    public string inputAnswer;
    private InputLetter _inputLetter;
    private LetterState letterState;
    private bool selected;
    private GamePanel gamePanel;
    private Text text;
    private Image image;

    public InputLetter inputLetter
    {
        get { return _inputLetter; }
        set
        {
            _inputLetter = value;
            Refresh();
        }
    }

    void Awake()
    {
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    public void Set(string word, string letter, LetterState state, bool ish, GamePanel panel, int index)
    {
        if (string.IsNullOrEmpty(firstword))
        {
            firstword = word;
        }
        else
        {
            secondWord = word;
        }
        currectletter = letter;
        gamePanel = panel;
        text = transform.Find("Text").GetComponent<Text>();
        image = GetComponent<Image>();
        SetState(state);
    }

    /// <summary>
    /// Reveals the letter. A hint during play (tip) also uses up one pool letter through OnTip.
    /// </summary>
    public void ShowTip(bool tip)
    {
        inputAnswer = currectletter;
        Refresh();
        if (tip)
        {
            gamePanel.OnTip(currectletter);
        }
    }

    public void SetState(LetterState s)
    {
        letterState = s;
        if (letterState == LetterState.hasAnswer)
        {
            _inputLetter = null;
        }
        Refresh();
    }

    public void PlaySuccess(int i)
    {
        transform.DOKill();
        transform.localScale = Vector3.one;
        transform.DOScale(1.2f, 0.15f).SetDelay(i * 0.08f).OnComplete(() =>
        {
            transform.DOScale(1f, 0.15f);
        });
    }

    public void OnSelected()
    {
        selected = true;
        Refresh();
    }

    public void OnCanceled()
    {
        selected = false;
        Refresh();
    }

    void Refresh()
    {
        if (!string.IsNullOrEmpty(inputAnswer))
        {
            text.text = inputAnswer;
        }
        else
        {
            text.text = inputLetter != null ? inputLetter.answer : string.Empty;
        }
        image.color = letterState == LetterState.hasAnswer ? answerColor : (selected ? selectedColor : emptyColor);
    }

    /// <summary>
    /// Selects this cell's word. On a crossing cell whose word is already selected, the other word
    /// is taken if it is still in play; selecting the selected word again clears the selection.
    /// </summary>
    void OnClick()
    {
        string word = firstword;
        if (!string.IsNullOrEmpty(secondWord) && gamePanel.CheckInAnswers(secondWord)
            && (!gamePanel.CheckInAnswers(firstword) || firstword.Equals(gamePanel.lastSelectedstring)))
        {
            word = secondWord;
        }
        if (gamePanel.CheckInAnswers(word))
        {
            gamePanel.SelestWord(word);
        }
    }
}
