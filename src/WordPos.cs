using UnityEngine;

/// <summary>
/// Where one answer word starts on the grid and which way it runs. Saved as "x,y,dir", the form of
/// GamePanel.Words.ToString, where dir 0 is across.
/// </summary>
public class WordPos
{
    public Vector2 startPos;
    public bool ish;

    public WordPos(Vector2 start, bool ish)
    {
        startPos = start;
        this.ish = ish;
    }

    public WordPos(string s)
    {
        string[] xx = s.Split(new char[] { ',' });
        startPos = UtilTools.ParseVector2(xx[0] + "," + xx[1]);
        ish = xx[2].Equals("0");
    }

    public string ToS()
    {
        return startPos.x + "," + startPos.y + "," + (ish ? 0 : 1);
    }
}
