/// <summary>
/// The side a pipe is entered from.
/// </summary>
public enum Direction { Top, Bottom, Left, Right }
