/*
 * Tests of the auth client and service. Two tests point the client at a loopback port, one with
 * the AuthServer started there and one with nothing listening, and expect both login calls to give
 * null. A third test registers an application, roles and users directly in AuthService and expects
 * each of three users to be refused.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using BIT.Core.App.Auth;
using Xunit;

namespace BIT.Tests.Auth
{
    public class AuthTests
    {
        /// <summary>
        /// Binding to port 0 lets the system pick an unused port; the listener is stopped at once
        /// so the test's own server or client can take that port.
        /// </summary>
        private static int FreeLoopbackPort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            var port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public async Task StandInServerRefusesLoginByPasswordAndByRefreshToken()
        {
            var port = FreeLoopbackPort();
            using var server = AuthServer.Start(port);
            AuthHttpClient.RegisterApplication($"http://127.0.0.1:{port}/api/v1/", "bit.test", "designer");
            // The password is sent encrypted with the key that AuthService.GetAKey returns, the
            // form both login tests pass to RegisterUserByPassword.
            var password = EncryptUtils.Encrypt("secret", AuthService.GetAKey());

            Assert.Null(await AuthHttpClient.RegisterUserByPassword("engineer", password, "designer"));
            Assert.Null(await AuthHttpClient.RegisterUserByRefreshToken("refresh-token", "designer"));
            // After both refused logins, the client does not report the user as authenticated for
            // the application and role it registered.
            Assert.False(AuthHttpClient.IsAuthentificated("bit.test", "engineer", "designer"));
        }

        [Fact]
        public async Task WithNoServerListeningLoginReturnsNoAuthObject()
        {
            // The port is released before use, so no server answers the requests.
            AuthHttpClient.RegisterApplication($"http://127.0.0.1:{FreeLoopbackPort()}/api/v1/", "bit.test", "designer");

            Assert.Null(await AuthHttpClient.RegisterUserByPassword("engineer", EncryptUtils.Encrypt("secret", AuthService.GetAKey()), "designer"));
            Assert.Null(await AuthHttpClient.RegisterUserByRefreshToken("refresh-token", "designer"));
        }

        [Fact]
        public void RoleRulesRefuseExpiredRoleBlockedUserAndRoleTheApplicationDoesNotOffer()
        {
            AuthService.AddApplication("bit.roles", "designer", "viewer");
            // The designer role's date is a day before now; the viewer and admin roles' dates are
            // a day after.
            AuthService.AddRole("designer", DateTime.UtcNow.AddDays(-1));
            AuthService.AddRole("viewer", DateTime.UtcNow.AddDays(1));
            AuthService.AddRole("admin", DateTime.UtcNow.AddDays(1));
            AuthService.AddUser("expired", false, "designer");
            AuthService.AddUser("blocked", true, "viewer");
            AuthService.AddUser("admin", false, "admin");

            // Each user is refused for one reason: expired holds the role dated in the past,
            // blocked is created with the flag set to true, and admin holds a role that bit.roles
            // was not added with.
            Assert.False(AuthService.IsUserAuthentificated("bit.roles", "expired", "designer"));
            Assert.False(AuthService.IsUserAuthentificated("bit.roles", "blocked", "viewer"));
            Assert.False(AuthService.IsUserAuthentificated("bit.roles", "admin", "admin"));
        }
    }
}
