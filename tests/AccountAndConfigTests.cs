/*
 * Checks the account store and the typed configuration against the shared demo data. The account
 * test first deletes the demo account. It then shows that a wrong password or an empty certificate
 * password stores nothing, and that a good add copies the certificate and writes the name, but
 * neither password, into the account file. The configuration test reads the dictionary that
 * Stubs.Config returns and checks that each key's prefix (INT, BOOL, STRING, LIST) matches the
 * type of its value.
 */
using System.Collections.Generic;
using System.IO;
using Bridaza.Transmit.Configuration;
using Bridaza.Transmit.Model;
using Bridaza.Transmit.Utils;
using Xunit;

namespace Bridaza.Transmit.Tests
{
    public class AccountAndConfigTests
    {
        [Fact]
        public void AccountIsCheckedByServerKeptAndDeleted()
        {
            Stubs.Config();
            Assert.True(ConfigureHelper.deleteAccount(Stubs.User).Success);
            Assert.DoesNotContain("<Name>demo</Name>", File.ReadAllText(ConfigureHelper.ACOUNT_CONFIGURE_PATH));
            // Once the account is gone, getNewConfig yields no configuration at all.
            Assert.Null(ConfigHelper.getNewConfig());

            ResultInfo wrong = ConfigureHelper.addAcount(Stubs.User, "wrong", Stubs.Pfx, Stubs.PfxPassword);
            Assert.False(wrong.Success);
            Assert.Equal("用户名或密码错误", wrong.FailReason);
            ResultInfo empty = ConfigureHelper.addAcount(Stubs.User, Stubs.Password, Stubs.Pfx, "");
            Assert.Equal("用户名和密码不可为空。", empty.Data);
            // Neither failed add stored an account, so none is found.
            Assert.Null(ConfigureHelper.loadSimpleAccount());

            ResultInfo added = ConfigureHelper.addAcount(Stubs.User, Stubs.Password, Stubs.Pfx, Stubs.PfxPassword);
            Assert.True(added.Success, added.Data + added.FailReason);
            Account account = ConfigureHelper.loadSimpleAccount();
            // The account's certificate path holds a byte-for-byte copy of the source certificate.
            Assert.Equal(File.ReadAllBytes(Stubs.Pfx), File.ReadAllBytes(account.pfxPath));
            Assert.Contains("<Name>demo</Name>", File.ReadAllText(ConfigureHelper.ACOUNT_CONFIGURE_PATH));
            // Neither password appears as plain text in the account file.
            Assert.DoesNotContain(Stubs.Password, File.ReadAllText(ConfigureHelper.ACOUNT_CONFIGURE_PATH));
            Assert.DoesNotContain(Stubs.PfxPassword, File.ReadAllText(ConfigureHelper.ACOUNT_CONFIGURE_PATH));
        }

        [Fact]
        public void ConfigurationIsTypedByPrefix()
        {
            Dictionary<ConfigNames, object> config = Stubs.Config();

            Assert.Equal(1, config[ConfigNames.INT_SEND_INTERVAL]);
            Assert.Equal(true, config[ConfigNames.BOOL_IS_SIGN]);
            Assert.Equal("http://test.config-server.example:81", config[ConfigNames.STRING_CONFIGSERVER_TEST_URL]);
            // The message-type list keeps the configured order, decl first and then cargo, and
            // each entry carries its own sign prefixes.
            List<MessageInfo> systems = (List<MessageInfo>)config[ConfigNames.LIST_MESSAGE_TYPE_INFO];
            Assert.Equal(new[] { "decl", "cargo" }, systems.ConvertAll(s => s.sysId));
            Assert.Equal(new List<string> { "DEC" }, systems[0].SignPrefix);
            Assert.IsType<List<MessageDirectoryInfo>>(config[ConfigNames.LIST_RECV_DIRECTORY]);
            Assert.IsType<List<CustomDirectionItem>>(config[ConfigNames.LIST_CUSTOM_DIRECTORY]);
            // Loading the configuration also sets ConfigHelper.serverUrl to the same value as
            // STRING_CONFIGSERVER_TEST_URL.
            Assert.Equal("http://test.config-server.example:81", ConfigHelper.serverUrl);
        }
    }
}
