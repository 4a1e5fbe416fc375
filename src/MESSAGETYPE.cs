/// <summary>
/// OK shows one button; YES_NO shows a left and a right button.
/// </summary>
public enum MESSAGETYPE { OK, YES_NO }
