/*
 * Login view states, numbered from Login at 0 to CancelLogining at 3.
 */
namespace SEP.UI.Models_
{
    public enum LoginView
    {
        Login = 0,
        Logining,
        Setting,
        CancelLogining
    }
}
