/// <summary>
/// The sign-in state of the cloud account.
/// </summary>
public enum KiiLoginState
{
    Init,
    Logining,
    LoginSuccess,
    LoginFailed,
    OffLine,
}
