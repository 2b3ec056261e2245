/*
 * Declares the contract for an authentication service and for the object it authenticates, which
 * carries the refresh token, login and full name and reports its role, app id and endpoint.
 */
using System.Threading.Tasks;

namespace BIT.Core.App.Auth
{
    public interface IAuthService
    {
        Task<bool> Authentification(IAuthentificated authObj);
    }

    /// <summary>
    /// Аутентификация
    /// </summary>
    public interface IAuthentificated
    {
        void Terminate();

        string RefreshToken { get; set; }
        string Login { get; set; }
        string FullName { get; set; }

        string GetUserRole();
        string GetAppId();
        string GetEndpointAddress();
    }
}
