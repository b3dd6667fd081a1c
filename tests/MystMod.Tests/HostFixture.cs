using System;
using System.IO;
using MystHost;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MystMod.Tests
{
    /// <summary>
    /// Starts the host once for every test, as `dotnet run --project host` does, with the
    /// settings-menu plug-in present. Before the start the balance file holds an edited value
    /// while "Enable Balance Config" is false, as a player who forgot the switch would leave it.
    /// </summary>
    public class HostFixture
    {
        public readonly HostSession session;
        public readonly string configPath = Path.Combine(Path.GetTempPath(), "MystModTests-" + Guid.NewGuid().ToString("N"));

        public HostFixture()
        {
            Directory.CreateDirectory(configPath);
            File.WriteAllText(Path.Combine(configPath, "com.ValroDor.MystMod-Balance.cfg"),
                "[1 Enable Balance Config]\nEnable Balance Config = false\n\n[BaseStats]\nHealth = 999\n");
            session = HostSession.Start("Mystic", new[] { "options" }, configPath);
            session.Tick(30); // the body binds to the HUD after 0.5 s
        }
    }

    [CollectionDefinition("host")]
    public class HostCollection : ICollectionFixture<HostFixture> { }
}
