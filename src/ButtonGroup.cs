/*
 * Pairs a UI Button with the Text it shows as one value.
 */
using UnityEngine.UI;

public struct ButtonGroup
{
    public Button button;
    public Text text;
}
