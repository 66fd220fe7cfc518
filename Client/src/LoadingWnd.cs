/// <summary>
/// Shown while a request waits for its reply.
/// </summary>
public class LoadingWnd : GeneralWnd<LoadingWnd>
{
}
