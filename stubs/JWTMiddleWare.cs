// Stand-in for the maker's ApplicationManager.JWTMiddleWare: HS256 tokens signed with the settings' jwt_key.
using Microsoft.IdentityModel.Tokens;
using System;
using System.Configuration;
using System.IdentityModel.Tokens.Jwt;
using System.Linq;
using System.Security.Claims;
using System.Text;

namespace ApplicationManager.JWTMiddleWare
{
  public class JWT
  {
    public string accessToken;
    public string refreshToken;
  }

  public class JWTView : JWT
  {
    public string companyName;
  }

  public static class JWTCtrl
  {
    static SymmetricSecurityKey key()
    {
      return new SymmetricSecurityKey(Encoding.UTF8.GetBytes(ConfigurationManager.AppSettings["jwt_key"]));
    }

    public static string generateJwtToken(Claim[] _claims, bool _refresh)
    {
      JwtSecurityToken token = new JwtSecurityToken(
        claims: _claims.Append(new Claim(JwtRegisteredClaimNames.Jti, Guid.NewGuid().ToString())),
        expires: _refresh ? DateTime.UtcNow.AddDays(7) : DateTime.UtcNow.AddMinutes(15),
        signingCredentials: new SigningCredentials(key(), SecurityAlgorithms.HmacSha256));
      return new JwtSecurityTokenHandler().WriteToken(token);
    }

    public static string renew(string _token, bool _refresh)
    {
      TokenValidationParameters parameters = new TokenValidationParameters()
      {
        ValidateIssuer = false,
        ValidateAudience = false,
        IssuerSigningKey = key()
      };
      ClaimsPrincipal principal = new JwtSecurityTokenHandler().ValidateToken(_token, parameters, out _);
      return generateJwtToken(principal.Claims.Where(x => x.Type == "acc" || x.Type == "usr").ToArray(), _refresh);
    }
  }
}
