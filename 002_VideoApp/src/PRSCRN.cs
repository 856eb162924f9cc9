/*
 * Handles "prscrn" by capturing the screen, saving it through the clipboard helper, and replying
 * "prscrn|1|成功", or "prscrn|0|截屏失败" when no screen image reached the clipboard.
 */
using System;
using SuperSocket.SocketBase.Command;
using SuperSocket.SocketBase.Protocol;
using VideoApp.ProcessLayer.ProcComm;

namespace VideoApp
{
    /// <summary>
    ///  截屏
    /// </summary>
    public class PRSCRN : CommandBase<VideoSession, StringRequestInfo>
    {
        public override void ExecuteCommand(VideoSession session, StringRequestInfo requestInfo)
        {
            session.Logger.Info("exit application:" + session.ExtendInfo);
            bool saved = false;
            // The clipboard needs an STA thread: the capture runs on the UI thread, as JOIN does.
            App.Current.Dispatcher.Invoke(new Action(delegate
            {
                ProcPrScrn.PrintScreen();
                saved = ProcClipboard.SaveScreen();
            }));
            // The success reply is sent only when the image was saved; an exception from either
            // call propagates instead and no reply is sent.
            session.Send(saved ? string.Format("{0}|1|成功", Cmd.PrScrn) : string.Format("{0}|0|截屏失败", Cmd.PrScrn));
        }
    }
}
