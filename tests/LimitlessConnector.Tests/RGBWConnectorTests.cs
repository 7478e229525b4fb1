/*
 * Stands in for the bridge with a UdpClient bound to a free loopback port, points an RGBWConnector
 * at that port, drives its methods and has Expect compare the received datagrams, in order, as hex
 * strings. Rejected arguments are asserted to throw NotSupportedException before any datagrams are
 * checked, so Expect also proves those calls sent nothing. xUnit builds a new instance per test,
 * giving each test its own port and connector, and Dispose closes the listening socket.
 */
using System.Net;
using System.Net.Sockets;
using LimitlessConnector;
using Xunit;

namespace LimitlessConnector.Tests;

/// <summary>
/// Each test listens on a free loopback port, as the bridge would, and checks the exact datagrams
/// that RGBWConnector sends there.
/// </summary>
public sealed class RGBWConnectorTests : IDisposable
{
    /// <summary>
    /// Port 0 lets the system choose an unused port, which is read back through Port.
    /// </summary>
    private readonly UdpClient m_Bridge = new UdpClient(new IPEndPoint(IPAddress.Loopback, 0));
    private readonly RGBWConnector m_Connector;

    public RGBWConnectorTests()
    {
        // A missing datagram then fails after three seconds with SocketException instead of
        // blocking the test.
        m_Bridge.Client.ReceiveTimeout = 3000;
        m_Connector = new RGBWConnector("127.0.0.1", Port);
    }

    private string Port => ((IPEndPoint)m_Bridge.Client.LocalEndPoint!).Port.ToString();

    public void Dispose() => m_Bridge.Dispose();

    /// <summary>
    /// Receives the given datagrams in order (each as hex bytes, "42 00 55"), then checks that no other arrives.
    /// Each sender's socket must be closed by then, so its port can be bound again.
    /// </summary>
    private void Expect(params string[] datagrams)
    {
        IPEndPoint from = new IPEndPoint(IPAddress.Any, 0);
        foreach (string expected in datagrams)
        {
            Assert.Equal(expected, BitConverter.ToString(m_Bridge.Receive(ref from)).Replace('-', ' '));
            new UdpClient(from.Port).Dispose();
        }
        // A short wait is enough to show that nothing else arrives; Receive timing out throws
        // SocketException, which is the passing case.
        m_Bridge.Client.ReceiveTimeout = 300;
        Assert.Throws<SocketException>(() => m_Bridge.Receive(ref from));
    }

    /// <summary>
    /// Both an empty host and a blank port count as missing settings.
    /// </summary>
    [Theory]
    [InlineData("", "5987")]
    [InlineData("127.0.0.1", " ")]
    public async Task BridgeSettingsMustBeSetBeforeAnyCommand(string host, string port)
    {
        RGBWConnector connector = new RGBWConnector(host, port);
        Assert.False(connector.HasNetworkSettings);
        NullReferenceException e = await Assert.ThrowsAnyAsync<NullReferenceException>(connector.EnableAll);
        Assert.Contains("Network settings are empty", e.Message);

        // Settings supplied later make the same connector usable.
        connector.UpdateBridgeSettings("127.0.0.1", Port);
        Assert.True(connector.HasNetworkSettings);
        await connector.EnableAll();
        Expect("42 00 55");
    }

    [Fact]
    public async Task AllGroupsOnAndOff()
    {
        await m_Connector.EnableAll();
        await m_Connector.DisableAll();
        Expect("42 00 55", "41 00 55");
    }

    [Fact]
    public async Task OneGroupOnAndOff()
    {
        // Group g turns on with 0x45 + 2(g-1) and turns off with the next byte, so group 3 gives
        // 49 then 4A.
        for (int group = 1; group <= 4; group++)
        {
            await m_Connector.EnableGroup(group);
            await m_Connector.DisableGroup(group);
        }
        await Assert.ThrowsAnyAsync<NotSupportedException>(() => m_Connector.EnableGroup(5));
        await Assert.ThrowsAnyAsync<NotSupportedException>(() => m_Connector.DisableGroup(5));
        Expect("45 00 55", "46 00 55", "47 00 55", "48 00 55", "49 00 55", "4A 00 55", "4B 00 55", "4C 00 55");
    }

    [Fact]
    public async Task ColorAddressesTheGroupThenSendsTheColor()
    {
        // Color must be 0 to 255, and group 5 fails with NotSupportedException even with empty
        // settings, so the arguments are checked first.
        await Assert.ThrowsAnyAsync<NotSupportedException>(() => m_Connector.SetColor(2, -1));
        await Assert.ThrowsAnyAsync<NotSupportedException>(() => m_Connector.SetColor(2, 256));
        await Assert.ThrowsAnyAsync<NotSupportedException>(() => new RGBWConnector("", "").SetColor(5, 10));
        await m_Connector.SetColor(2, 170);
        // 170 is 0xAA, and 47 is group 2's on command, sent first to address the group.
        Expect("47 00 55", "40 AA 55");
    }

    [Fact]
    public async Task BrightnessAddressesTheGroupThenSendsTheLevel()
    {
        // Accepted brightness runs from 2 to 27; 1, 28 and group 0 are rejected.
        await Assert.ThrowsAnyAsync<NotSupportedException>(() => m_Connector.SetBrightness(3, 1));
        await Assert.ThrowsAnyAsync<NotSupportedException>(() => m_Connector.SetBrightness(3, 28));
        await Assert.ThrowsAnyAsync<NotSupportedException>(() => new RGBWConnector("", "").SetBrightness(0, 10));
        await m_Connector.SetBrightness(3, 2);
        await m_Connector.SetBrightness(3, 27);
        Expect("49 00 55", "4E 02 55", "49 00 55", "4E 1B 55");
    }

    [Fact]
    public async Task WhiteModeForAllOrOneGroup()
    {
        await Assert.ThrowsAnyAsync<NotSupportedException>(() => m_Connector.SetWhite(5));
        await m_Connector.SetWhite();
        await m_Connector.SetWhite(3);
        // Each white command follows the matching on command with 0x80 added: 42 gives C2, and 49
        // gives C9.
        Expect("42 00 55", "C2 00 55", "49 00 55", "C9 00 55");
    }

    [Fact]
    public async Task ProgramModeAndItsSpeed()
    {
        await m_Connector.EnableProgramMode();
        await m_Connector.IncreaseSpeed();
        await m_Connector.DecreaseSpeed();
        Expect("4D 00 55", "44 00 55", "43 00 55");
    }

    [Fact]
    public void CommandBytesCarryTheValue()
    {
        // The builders need no connector; the value sits between the command byte and 0x55.
        Assert.Equal(new byte[] { 0x40, 0x99, 0x55 }, LimitlessRGBWCommands.GetColorCommand(0x99));
        Assert.Equal(new byte[] { 0x4E, 0x0C, 0x55 }, LimitlessRGBWCommands.GetBrightnessCommand(0x0C));
    }
}
