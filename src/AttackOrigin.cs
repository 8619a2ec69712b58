/// <summary>
/// Two attack origins, rightHand being 0 and the default.
/// </summary>
public enum AttackOrigin
{
    rightHand, leftHand
}
