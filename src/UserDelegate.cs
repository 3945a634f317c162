/// <summary>
/// A multicast list of OnCallBack handlers. ExecuteCalls passes its arguments to every appended
/// handler in order, and does nothing when the list is empty.
/// </summary>
public class UserDelegate
{
    public delegate void OnCallBack(params object[] args);

    private OnCallBack calls;

    public void AppendCalls(OnCallBack call)
    {
        calls += call;
    }

    public void RemoveCalls(OnCallBack call)
    {
        calls -= call;
    }

    public void ExecuteCalls(params object[] args)
    {
        if (calls != null)
            calls(args);
    }
}
