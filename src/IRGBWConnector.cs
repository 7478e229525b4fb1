/*
 * Declares a contract for driving RGBW lights through a bridge: its network settings, plus
 * asynchronous commands that switch, color or dim either all lights or one numbered group.
 */
using System.Net.Sockets;
using System.Threading.Tasks;

namespace LimitlessConnector
{
    public interface IRGBWConnector
    {
        bool HasNetworkSettings { get; }

        void UpdateBridgeSettings(string HostName, string Port);

        Task SetWhite();
        Task SetWhite(int GroupNo);

        Task EnableAll();

        Task EnableGroup(int GroupNo);

        Task DisableAll();

        Task DisableGroup(int GroupNo);

        Task SetColor(int GroupNo, int Color);

        Task SetBrightness(int GroupNo, int Brightness);

        /// <summary>
        /// Unlike most commands here, the speed and program-mode commands take no group number.
        /// </summary>
        Task IncreaseSpeed();
        Task DecreaseSpeed();
        Task EnableProgramMode();
    }
}
