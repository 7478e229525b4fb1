/*
 * Sends fixed UDP command packets to an RGBW lamp controller whose host name and port are stored
 * in two string fields, set by the constructor or by UpdateBridgeSettings. Each command method
 * first checks that both fields are non-blank. It then opens a new DatagramSocket, wraps its
 * output stream in a DataWriter, writes byte arrays from LimitlessRGBWCommands or literals, and
 * flushes them with StoreAsync. Brightness, color and white-mode calls first send a group enable
 * packet and wait 100 ms before the second packet. No socket outlives a single call, so the
 * settings can change between calls without any reconnect.
 */
using System;
using System.Threading.Tasks;

using Windows.Networking;
using Windows.Networking.Sockets;
using Windows.Storage.Streams;

namespace LimitlessConnector
{
    /// <summary>
    /// Implements IRGBWConnector and holds only the controller address, not an open socket, so
    /// every call is independent of earlier ones.
    /// </summary>
    public class RGBWConnector : IRGBWConnector
    {
        /// <summary>
        /// Class constructor
        /// </summary>
        /// <param name="HostName">RGBW base IP-Address</param>
        /// <param name="Port">RGBW base UDP Port</param>
        public RGBWConnector(string HostName, string Port)
        {
            // Values are stored as given; null or blank values are caught only later by
            // HasNetworkSettings, when a command is sent.
            m_HostName = HostName;
            m_Port = Port;
        }
        /// <summary>
        /// Turned into a Windows.Networking.HostName on every send.
        /// </summary>
        private string m_HostName;
        /// <summary>
        /// Kept as a string because GetOutputStreamAsync takes the remote service name (the port)
        /// as a string.
        /// </summary>
        private string m_Port;

        /// <summary>
        /// True if host name and port are set.
        /// </summary>
        /// <returns>True if host name and port are set. False otherwise.</returns>
        public bool HasNetworkSettings { get { return !String.IsNullOrWhiteSpace(m_HostName) && !String.IsNullOrWhiteSpace(m_Port); } }

        /// <summary>
        /// Updates the contyroller network settings
        /// </summary>
        /// <param name="HostName">Controller host name</param>
        /// <param name="Port">Controller UDP port</param>
        public void UpdateBridgeSettings(string HostName, string Port)
        {
            // Both values are replaced together, and the next command uses them, since each call
            // builds its socket from the fields.
            m_HostName = HostName;
            m_Port = Port;
        }

        /// <summary>
        ///  Enables all lamp groups
        /// </summary>
        public async Task EnableAll()
        {
            // Every command method starts with this guard: a null, empty or whitespace-only host
            // or port throws before any socket is created.
            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();

            // The nested usings dispose the writer, stream and socket in reverse order once the
            // packet is stored.
            using (DatagramSocket datagramSocket = new DatagramSocket())
            using (IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(new HostName(this.m_HostName), m_Port))
            using (DataWriter Writer = new DataWriter(outputStream))
            {
                // WriteBytes only fills the writer's buffer; nothing is sent until StoreAsync.
                Writer.WriteBytes(LimitlessRGBWCommands.Enable_All);
                // StoreAsync commits the buffered bytes to the output stream, which sends them as
                // one datagram.
                await Writer.StoreAsync();
            }
        }

        /// <summary>
        /// Disables all lamp groups
        /// </summary>
        public async Task DisableAll()
        {
            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();

            using (DatagramSocket datagramSocket = new DatagramSocket())
            using (IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(new HostName(this.m_HostName), m_Port))
            using (DataWriter writer = new DataWriter(outputStream))
            {
                // Same send pattern as EnableAll, with the disable command bytes.
                writer.WriteBytes(LimitlessRGBWCommands.Disable_All);
                await writer.StoreAsync();
            }
        }

        /// <summary>
        /// Enables lamp group GroupNo
        /// </summary>
        /// <param name="GroupNo">Lamp group Nr (1-4)</param>
        public async Task EnableGroup(int GroupNo)
        {
            // The settings check runs before the group check, so with blank settings even an
            // invalid group number reports the settings exception.
            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();
            using (DatagramSocket datagramSocket = new DatagramSocket())
            using (IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(new HostName(this.m_HostName), m_Port))
            using (DataWriter Writer = new DataWriter(outputStream))
            {
                byte[] Command;
                // Group selection happens after the socket is opened; GroupNo 0 or 5 throws
                // NotSupportedException here, and the usings still dispose the socket.
                if (GroupNo == 1)
                    Command = LimitlessRGBWCommands.Enable_Group1;
                else if (GroupNo == 2)
                    Command = LimitlessRGBWCommands.Enable_Group2;
                else if (GroupNo == 3)
                    Command = LimitlessRGBWCommands.Enable_Group3;
                else if (GroupNo == 4)
                    Command = LimitlessRGBWCommands.Enable_Group4;
                else
                    throw new NotSupportedException("Only group numbers 1 to 4 are supported.");

                Writer.WriteBytes(Command);
                await Writer.StoreAsync();
            }
        }

        /// <summary>
        /// Disables lamp group GroupNo
        /// </summary>
        /// <param name="GroupNo">Lamp group Nr (1-4)</param>
        public async Task DisableGroup(int GroupNo)
        {
            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();
            using (DatagramSocket datagramSocket = new DatagramSocket())
            using (IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(new HostName(this.m_HostName), m_Port))
            using (DataWriter Writer = new DataWriter(outputStream))
            {
                byte[] Command;
                // Same 1-4 mapping as EnableGroup; other values throw NotSupportedException,
                // whereas SetBrightness and SetColor throw InvalidGroupNumberException for
                // out-of-range groups.
                if (GroupNo == 1)
                    Command = LimitlessRGBWCommands.Disable_Group1;
                else if (GroupNo == 2)
                    Command = LimitlessRGBWCommands.Disable_Group2;
                else if (GroupNo == 3)
                    Command = LimitlessRGBWCommands.Disable_Group3;
                else if (GroupNo == 4)
                    Command = LimitlessRGBWCommands.Disable_Group4;
                else
                    throw new NotSupportedException("Only group numbers 1 to 4 are supported.");

                Writer.WriteBytes(Command);
                await Writer.StoreAsync();
            }
        }

        /// <summary>
        /// Enables program mode.
        /// </summary>
        public async Task EnableProgramMode()
        {
            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();
            using (DatagramSocket datagramSocket = new DatagramSocket())
            using (IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(new HostName(this.m_HostName), m_Port))
            using (DataWriter writer = new DataWriter(outputStream))
            {
                // One packet with no group selection.
                writer.WriteBytes(LimitlessRGBWCommands.Program);
                await writer.StoreAsync();
            }
        }

        /// <summary>
        /// Increases the running RGB color change speed
        /// </summary>
        public async Task IncreaseSpeed()
        {
            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();
            using (DatagramSocket datagramSocket = new DatagramSocket())
            using (IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(new HostName(this.m_HostName), m_Port))
            using (DataWriter writer = new DataWriter(outputStream))
            {
                // Each call sends exactly one packet and takes no group, so a larger change needs
                // repeated calls.
                writer.WriteBytes(LimitlessRGBWCommands.SpeedIncrease);
                await writer.StoreAsync();
            }
        }

        /// <summary>
        /// Decreases the running RGB color change speed
        /// </summary>
        public async Task DecreaseSpeed()
        {
            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();
            using (DatagramSocket datagramSocket = new DatagramSocket())
            using (IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(new HostName(this.m_HostName), m_Port))
            using (DataWriter writer = new DataWriter(outputStream))
            {
                // Same single-packet pattern as IncreaseSpeed.
                writer.WriteBytes(LimitlessRGBWCommands.SpeedDecrease);
                await writer.StoreAsync();
            }
        }

        /// <summary>
        /// Set the light group's brightness to the desired level
        /// </summary>
        /// <param name="GroupNo">Lamp group Nr (1-4)</param>
        /// <param name="Brightness">Brightness level (2-27)</param>
        public async Task SetBrightness(int GroupNo, int Brightness)
        {
            // Checks run in this order: group, settings, brightness. SetBrightness(5, 10) throws
            // InvalidGroupNumberException even with blank settings, while SetBrightness(1, 1) with
            // valid settings throws BrightnessNotSupportedException.
            if (GroupNo < 1 || GroupNo > 4)
                throw new InvalidGroupNumberException();

            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();

            // Both bounds are inclusive, so 2 and 27 are accepted and 28 is rejected.
            if (Brightness < 2 || Brightness > 27)
                throw new BrightnessNotSupportedException();


            // This socket carries only the brightness packet; EnableGroup opens and closes its own
            // socket for the enable packet.
            using (DatagramSocket datagramSocket = new DatagramSocket())
            using (IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(new HostName(this.m_HostName), m_Port))
            using (DataWriter writer = new DataWriter(outputStream))
            {
                // EnableGroup repeats the settings check; because GroupNo is already known to be
                // 1-4, its NotSupportedException branch cannot be reached from here.
                await this.EnableGroup(GroupNo);
                // This 100 ms gap keeps the enable packet and the brightness packet apart.
                await Task.Delay(100);
                // The level-to-bytes conversion is done by
                // LimitlessRGBWCommands.GetBrightnessCommand.
                writer.WriteBytes(LimitlessRGBWCommands.GetBrightnessCommand(Brightness));
                await writer.StoreAsync();
            }
        }

        /// <summary>
        /// Sets lighting group color. Must be one of the 256 supported colors (0-255)
        /// </summary>
        /// <param name="GroupNo">Lamp group Nr (1-4)</param>
        /// <param name="Color">Color, must be a value between 0 and 255</param>
        public async Task SetColor(int GroupNo, int Color)
        {
            // Same order as SetBrightness: group, settings, color. Colors 0 and 255 are accepted,
            // while -1 or 256 throws ColorNotSupportedException.
            if (GroupNo < 1 || GroupNo > 4)
                throw new InvalidGroupNumberException();

            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();

            if (Color < 0 || Color > 255)
                throw new ColorNotSupportedException();

            using (DatagramSocket datagramSocket = new DatagramSocket())
            using (IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(new HostName(this.m_HostName), m_Port))
            using (DataWriter writer = new DataWriter(outputStream))
            {
                // As in SetBrightness, the enable packet goes out on EnableGroup's separate socket
                // before this socket sends the color.
                await this.EnableGroup(GroupNo);
                // This is the same 100 ms gap as in SetBrightness, between the group
                // enable packet and the color packet.
                await Task.Delay(100);
                writer.WriteBytes(LimitlessRGBWCommands.GetColorCommand(Color));
                await writer.StoreAsync();
            }
        }

        /// <summary>
        /// Puts all four lighting groups into White mode.
        /// </summary>
        public async Task SetWhite()
        {
            // Checking here makes blank settings fail before the delegated call, which checks them
            // again.
            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();
            // Group 0 selects the all-groups branch of the overload below.
            await this.SetWhite(0);
        }

        /// <summary>
        /// Puts a specific lighting group into White mode.
        /// </summary>
        /// <param name="GroupNo">Lamp Group (0-4) - Where 0 is all groups</param>
        public async Task SetWhite(int GroupNo)
        {
            // Unlike SetBrightness and SetColor, group 0 is valid here. Numbers outside 0-4 throw
            // a plain NotSupportedException, before the settings check.
            if (GroupNo < 0 || GroupNo > 4)
                throw new NotSupportedException(); // Only group numbers 0-4 are supported

            if (!HasNetworkSettings) throw new NetworkSettingsEmptyExceptions();


            // Unlike SetBrightness, both packets of the white sequence go through this one socket
            // and writer, each flushed by its own StoreAsync.
            using (DatagramSocket datagramSocket = new DatagramSocket())
            using (IOutputStream outputStream = await datagramSocket.GetOutputStreamAsync(new HostName(this.m_HostName), m_Port))
            using (DataWriter writer = new DataWriter(outputStream))
            {
                // Each branch pairs an enable command with a three-byte white packet; only the
                // first byte differs between branches, and these bytes are literals rather than
                // entries of LimitlessRGBWCommands.
                if (GroupNo == 0)
                {
                    writer.WriteBytes(LimitlessRGBWCommands.Enable_All);
                    // Flushing before the delay makes the enable command its own datagram; writing
                    // both arrays and storing once would send them together in one packet.
                    await writer.StoreAsync();
                    // This 100 ms pause separates the two packets of the white-mode sequence.
                    await Task.Delay(100);
                    writer.WriteBytes(new byte[3] { 0xC2, 0x00, 0x55 });
                    await writer.StoreAsync();
                }
                else if (GroupNo == 1)
                {
                    // Groups 1-4 repeat the group-0 sequence, using that group's enable command
                    // and its own white packet.
                    writer.WriteBytes(LimitlessRGBWCommands.Enable_Group1);
                    await writer.StoreAsync();
                    await Task.Delay(100);
                    writer.WriteBytes(new byte[3] { 0xC5, 0x00, 0x55 });
                    await writer.StoreAsync();
                }
                else if (GroupNo == 2)
                {
                    writer.WriteBytes(LimitlessRGBWCommands.Enable_Group2);
                    await writer.StoreAsync();
                    await Task.Delay(100);
                    writer.WriteBytes(new byte[3] { 0xC7, 0x00, 0x55 });
                    await writer.StoreAsync();
                }
                else if (GroupNo == 3)
                {
                    writer.WriteBytes(LimitlessRGBWCommands.Enable_Group3);
                    await writer.StoreAsync();
                    await Task.Delay(100);
                    writer.WriteBytes(new byte[3] { 0xC9, 0x00, 0x55 });
                    await writer.StoreAsync();
                }
                else if (GroupNo == 4)
                {
                    writer.WriteBytes(LimitlessRGBWCommands.Enable_Group4);
                    await writer.StoreAsync();
                    await Task.Delay(100);
                    writer.WriteBytes(new byte[3] { 0xCB, 0x00, 0x55 });
                    await writer.StoreAsync();
                }
                await writer.StoreAsync();
            }
        }
    }
}
