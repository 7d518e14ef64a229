/// <summary>
/// Collision actions selected on a CollisionType component; explicit values fix each member's
/// stored number.
/// </summary>
public enum TypeOfCollisionAction
{
    EnableSound = 0,
    EnableDisableSound = 1,
    FirstSound = 2,
    AbruptMove = 3,
}
