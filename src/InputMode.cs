public enum InputMode
{
    HoldToDrag,
    ClickToDrag
}
