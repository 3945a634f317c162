/*
 * Declares a callback that receives a UserDelegateTriggleLinker and an argument array; the class
 * has no members.
 */
using DG.Tweening.Core.Enums;

public delegate void UserDelegateLinkerFun(UserDelegateTriggleLinker triggleLinker, object[] args);

public class UserDelegateTriggleLinker
{
}
