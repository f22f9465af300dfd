/*
 * Request objects for password operations; each one adds to the user name the fields its step
 * needs.
 */
namespace IdServer
{
  public class PasswordControl
  {
    public string userName;
  }

  public class ChangePW : PasswordControl
  {
    public string oldPW;
    public string newPW;
  }

  public class ResetPW : PasswordControl
  {
    public int code;
    public string password;
  }

  public class MailCode : PasswordControl
  {
    public int code;
    public string resetUrl;
  }
}
