/*
 * Formats numbers shown in a UI Text. The text setter parses the incoming string as a long and
 * stores values of 1000 or more in a shortened form with two decimals and a K, M or B suffix.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

[AddComponentMenu("UI/NumText")]
public class NumText : Text
{
    public override string text
    {
        get
        {
            return m_Text;
        }
        set
        {
            // An empty or null value clears the text, and it only marks vertices dirty when there
            // was text to clear.
            if (String.IsNullOrEmpty(value))
            {
                if (String.IsNullOrEmpty(m_Text))
                    return;
                m_Text = "";
                SetVerticesDirty();
            }
            else if (m_Text != value)
            {
                long longValue = value.LongParse();
                // Values under 1000, negatives included, are stored unchanged. For example, 2500
                // becomes 2500 / 1000f = 2.5, which is formatted as 2.50K.
                if (longValue < 1000)
                    m_Text = value;
                else if (longValue >= 1000 && longValue < 1000000)
                    m_Text = UtilTools.StringBuilder((longValue / 1000f).ToString("0.00"), "K");
                else if (longValue >= 1000000 && longValue < 1000000000)
                    m_Text = UtilTools.StringBuilder((longValue / 1000000f).ToString("0.00"), "M");
                else if (longValue >= 1000000000)
                    m_Text = UtilTools.StringBuilder((longValue / 1000000000f).ToString("0.00"), "B");
                SetVerticesDirty();
                // Layout is marked dirty as well, since the shortened string can change the
                // preferred width.
                SetLayoutDirty();
            }
        }
    }

    protected override void OnEnable()
    {
        base.OnEnable();
    }

    protected override void OnDisable()
    {
        base.OnDisable();
    }
}
