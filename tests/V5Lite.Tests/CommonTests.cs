/*
 * Tests shared client helpers: the password cipher, the engine log-level mapping, the log settings
 * file and the proxy settings kept in the current user's registry. Each test that writes persisted
 * state first reads what is there and puts it back in a finally block, so a run leaves the
 * machine's settings as it found them. The "registry" collection keeps these tests from running in
 * parallel with other classes in that collection, which touch the same registry keys and config
 * file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using V5Lite;
using V5Lite.Preferences;
using V5Lite.Util;
using Xunit;

namespace V5Lite.Tests
{
    [Collection("registry")]
    public class CommonTests
    {
        [Fact]
        public void CipherUnprotectsWhatItProtectedOnlyWithTheSameSecret()
        {
            var cipher = new Cipher();
            var plain = Encoding.Unicode.GetBytes("proxy-pass");

            // The protected bytes must be non-empty and differ from the UTF-16 plaintext, so the
            // secret actually changes the output.
            var protectedBytes = cipher.Protect(plain, "secret");

            Assert.NotEmpty(protectedBytes);
            Assert.False(protectedBytes.SequenceEqual(plain));
            Assert.Equal(plain, cipher.Unprotect(protectedBytes, "secret"));
            // A wrong secret gives back an empty array rather than throwing, so callers check the
            // length instead of catching.
            Assert.Empty(cipher.Unprotect(protectedBytes, "other"));
        }

        [Fact]
        public void EngineLogLevelFollowsTheConferenceLibraryLevelPickedInDebugMode()
        {
            var settings = new LogSettingManager();

            // The debug-mode library level is given as a string and mapped onto the engine enum;
            // WARNING maps to the matching engine level.
            settings.LIB_CONF_LOG_LEVEL_FOR_EVSATOR = "WARNING";
            Assert.Equal(vrms5cli.V5LogLevel.V5_LOG_LEVEL_WARNING, settings.GetLibVM5LogLevel());
            // FATAL has no engine level of its own and comes out as V5_LOG_LEVEL_OFF.
            settings.LIB_CONF_LOG_LEVEL_FOR_EVSATOR = "FATAL";
            Assert.Equal(vrms5cli.V5LogLevel.V5_LOG_LEVEL_OFF, settings.GetLibVM5LogLevel());
        }

        [Fact]
        public void LogSettingFileWithALineWithoutEqualsStillLoadsItsSettings()
        {
            var path = CustomConstants.GetConfigFilePath();
            // Null means no file existed, and the finally block deletes the file instead of
            // rewriting it.
            var before = File.Exists(path) ? File.ReadAllText(path) : null;
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            try
            {
                // The "[log]" header line has no '=', and parsing must skip it rather than stop,
                // so LOG_LEVEL on the next line is still read.
                File.WriteAllText(path, "[log]\r\nLOG_LEVEL=DEBUG\r\n");

                // The manager reads the file when it is constructed, so a fresh instance sees the
                // content just written.
                Assert.Equal("DEBUG", new LogSettingManager().LOG_LEVEL);
            }
            finally
            {
                if (before == null) { File.Delete(path); } else { File.WriteAllText(path, before); }
            }
        }

        [Fact]
        public void PortalRequestGetsThroughAfterAMistypedProxyPortIsPutBack()
        {
            // Any URL without action_pin_login gets the second body, so the PIN-code login request
            // is answered with status 1.
            var portal = ScreensSharingTests.StartPortal("{}", "{\"status\":1}", new List<string>());
            var before = new NetworkPreference(new PersistenceManager());
            before.Load();
            // Each call saves a fresh preference with the given proxy switch and port, so the user
            // object built below has to pick up the stored settings on every request.
            Action<bool, string> saveProxy = (useProxy, proxyPort) => new NetworkPreference(new PersistenceManager())
            {
                UseProxySetting = useProxy, ServerName = "proxy.test", PortNumber = proxyPort, UserName = "", Password = "",
            }.Save();
            try
            {
                saveProxy(false, "8080");
                var user = new V5LiteHelper.Portal.API.User(portal.Prefixes.Single(), new NetworkPreference(new PersistenceManager()));

                // With the proxy on, the non-numeric port "80a" must make the request fail within
                // the ten-second wait.
                saveProxy(true, "80a");
                Assert.ThrowsAny<Exception>(() => user.LoginWithPinCode("1234").Wait(TimeSpan.FromSeconds(10)));
                // The bad port stays stored but the proxy is off, so the port must be ignored and
                // the direct request must reach the local portal.
                saveProxy(false, "80a");
                var login = user.LoginWithPinCode("1234");

                Assert.True(login.Wait(TimeSpan.FromSeconds(10)));
                Assert.Equal(1, login.Result.status);
            }
            finally
            {
                before.Save();
                portal.Close();
            }
        }

        [Fact]
        public void NetworkPreferenceRoundTripsThroughTheRegistryWithItsPasswordProtected()
        {
            var before = new NetworkPreference(new PersistenceManager());
            before.Load();
            try
            {
                var saved = new NetworkPreference(new PersistenceManager())
                {
                    UseTCP = true, UseProxySetting = true, UseSystemProxy = false,
                    ServerName = "proxy.test", PortNumber = "8080",
                    UsePasswordAuthentication = true, UserName = "user", Password = "pa55",
                };
                saved.Save();

                var loaded = new NetworkPreference(new PersistenceManager());
                loaded.Load();

                Assert.True(loaded.UseTCP && loaded.UseProxySetting && loaded.UsePasswordAuthentication);
                Assert.False(loaded.UseSystemProxy);
                Assert.Equal(("proxy.test", "8080", "user", "pa55"), (loaded.ServerName, loaded.PortNumber, loaded.UserName, loaded.Password));
                // The raw stored password must not equal its UTF-16 bytes, which shows that Save
                // protects it before writing.
                Assert.NotEqual(Encoding.Unicode.GetBytes("pa55"), new PersistenceManager().GetProxyPassword());
            }
            finally
            {
                before.Save();
            }
        }

        [Fact]
        public void SystemProxySetForHttpOnlyGivesItsHostAndPortForHttpAndNoneForHttps()
        {
            // CreateSubKey opens the key if it exists, so the user's real proxy values are read
            // here and restored later.
            using (var key = Microsoft.Win32.Registry.CurrentUser.CreateSubKey(@"Software\Microsoft\Windows\CurrentVersion\Internet Settings"))
            {
                var enable = key.GetValue("ProxyEnable");
                var server = key.GetValue("ProxyServer");
                try
                {
                    key.SetValue("ProxyEnable", 1);
                    // A per-scheme value with only an http entry: the http query (false) yields
                    // host and port, and the https query (true) yields an empty name.
                    key.SetValue("ProxyServer", "http=proxy.test:8080");
                    var manager = new PersistenceManager();

                    Assert.Equal(("proxy.test", "8080"), (manager.GetSystemProxyServerName(false), manager.GetSystemProxyPortNum(false)));
                    Assert.Equal("", manager.GetSystemProxyServerName(true));
                }
                finally
                {
                    // A null snapshot means the value was absent, so it is deleted rather than
                    // written back as empty.
                    if (enable == null) { key.DeleteValue("ProxyEnable", false); } else { key.SetValue("ProxyEnable", enable); }
                    if (server == null) { key.DeleteValue("ProxyServer", false); } else { key.SetValue("ProxyServer", server); }
                }
            }
        }
    }
}
