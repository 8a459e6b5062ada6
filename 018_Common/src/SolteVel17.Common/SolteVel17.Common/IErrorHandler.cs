/*
 * Takes error strings to show or to handle silently, and returns silent messages as a string list.
 */
namespace Cyvovo.Beldalio.SolteVel.Common
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    public interface IErrorHandler
    {
        List<string> GetSilentMessages();
        void ShowMessage(string error);
        void SilentMessage(string error);
    }
}
