/*
 * Declares a callback that receives a UserDelegateTriggle and an argument array; the class has no
 * members.
 */
using DG.Tweening.Core.Enums;

public delegate void UserDelegateFun(UserDelegateTriggle triggle, object[] args);

public class UserDelegateTriggle
{
}
