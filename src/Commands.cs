/*
 * Defines exceptions with fixed messages for unset network settings and out-of-range group, color
 * and brightness values, plus a static class that supplies LimitlessLED RGBW commands. Every
 * command is a three-byte packet: an opcode byte, one parameter byte, and a closing 0x55.
 */
namespace LimitlessConnector
{
    internal class NetworkSettingsEmptyExceptions : System.NullReferenceException
    {
        public override string Message
        {
            get { return "Network settings are empty and must be set before calling any methods"; }
        }
    }

    internal class InvalidGroupNumberException : System.NotSupportedException
    {
        public override string Message
        {
            get { return "Only group numbers 1 to 4 are supported."; }
        }
    }

    internal class ColorNotSupportedException : System.NotSupportedException
    {
        public override string Message
        {
            get { return "Only color values between 0 and 255 are supported."; }
        }
    }

    internal class BrightnessNotSupportedException : System.NotSupportedException
    {
        public override string Message
        {
            get { return "Only brightness-values from 2 to 27 are supported."; }
        }
    }

    /// <summary>
    /// Class containing a sample implementation of the LimitlessLED RGBW commands.
    /// </summary>
    public static class LimitlessRGBWCommands
    {
        /// <summary>
        /// Brightness goes into the parameter byte unchecked, so the 2 to 27 range in the exception
        /// message is not enforced here.
        /// </summary>
        public static byte[] GetBrightnessCommand(int Brightness)
        {
            return new byte[] { 0x4E, (byte)Brightness, 0x55 };
        }

        /// <summary>
        /// The int cast to byte keeps only its low eight bits; in the default unchecked context,
        /// 300 becomes 44.
        /// </summary>
        public static byte[] GetColorCommand(int Color)
        {
            return new byte[] { 0x40, (byte)Color, 0x55 };
        }

        #region Commands
        /// <summary>
        /// These are shared static arrays with zero as the parameter, so writing to an element
        /// changes that packet for every later caller.
        /// </summary>
        public static byte[] Enable_All = new byte[] { 0x42, 0x00, 0x55 };
        public static byte[] Disable_All = new byte[] { 0x41, 0x00, 0x55 };
        public static byte[] SpeedDecrease = new byte[] { 0x43, 0x00, 0x55 };
        public static byte[] SpeedIncrease = new byte[] { 0x44, 0x00, 0x55 };

        /// <summary>
        /// Group n is enabled by opcode 0x45 plus 2 times (n minus 1), and disabled by the next
        /// opcode; group 3 gives 0x49 and 0x4A.
        /// </summary>
        public static byte[] Enable_Group1 = new byte[] { 0x45, 0x00, 0x55 };
        public static byte[] Enable_Group2 = new byte[] { 0x47, 0x00, 0x55 };
        public static byte[] Enable_Group3 = new byte[] { 0x49, 0x00, 0x55 };
        public static byte[] Enable_Group4 = new byte[] { 0x4B, 0x00, 0x55 };

        public static byte[] Disable_Group1 = new byte[] { 0x46, 0x00, 0x55 };
        public static byte[] Disable_Group2 = new byte[] { 0x48, 0x00, 0x55 };
        public static byte[] Disable_Group3 = new byte[] { 0x4A, 0x00, 0x55 };
        public static byte[] Disable_Group4 = new byte[] { 0x4C, 0x00, 0x55 };

        public static byte[] Program = new byte[] { 0x4D, 0x00, 0x55 };
        #endregion
    }
}
