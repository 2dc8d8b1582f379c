/*
 * Checks that a first start in a fresh folder shows "Please wait ..." and creates the plugin's
 * database file.
 */
using System.IO;
using Xunit;

namespace PoliceLifeS.Tests
{
    [Collection("game")]
    public class StartTests
    {
        private readonly GameFixture game;

        public StartTests(GameFixture game) { this.game = game; }

        [Fact]
        public void FirstStartInAFreshFolderShowsPleaseWaitAndCreatesTheDatabase()
        {
            // Matches from the first output line, because the notice appears at game start.
            game.Expect(0, 10, "[Notification]", "Please wait ...");
            Assert.True(File.Exists("Plugins/LSPDFR/PoliceLifeS/Database/PoliceLifeS.db"));
        }
    }
}
