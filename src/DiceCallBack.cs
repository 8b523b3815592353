/// <summary>
/// A method type that takes one Pawn and returns nothing.
/// </summary>
public delegate void DiceCallBack(Pawn p);
