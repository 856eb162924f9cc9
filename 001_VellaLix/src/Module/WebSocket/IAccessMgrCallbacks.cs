/*
 * Declares the events an access-server connection hands to its owner. They cover connection and
 * signaling, scheduled meetings and events, and device configuration and feature provisioning.
 * They also cover remote device commands such as reboot and upgrade, vote and answer results, and
 * translation data. Every method returns void, so the implementer sends nothing back through these
 * calls. Parameterless methods carry only the fact that the event occurred.
 */
using VellaLix.Module.RestAPI;
using VellaLix.Service.Types;

namespace VellaLix.Module.WebSocket
{
    public interface IAccessMgrCallbacks
    {
        /// <summary>
        /// When the call goes through this interface and isSurv is omitted, the interface's default
        /// of false applies, whatever default an implementing class declares.
        /// </summary>
        void onAccessServerCallMsgReceived(byte[] signalingMsg, bool isSurv = false);
        void onAccessServerUserDeviceChanged(DeviceUpdateOp type, UserDevice device);
        void onAccessServerConnChanged(WSConnectionStatus status);

        /// <summary>
        /// Each scheduled notification pairs its payload with a change kind from RestAPIEnums. The
        /// meeting kinds and the event kinds share the values 0 to 3.
        /// </summary>
        void onAccessServerScheduleMeetingNotify(ScheduleMeetingContent smContent, ScheduledMeetingMsgType type);
        void onAccessServerScheduleEventNotify(ScheduledEvent smContent, ScheduledEventType type);

        void onAccessServerDeviceConfigChangedNotify(DeviceConfigs configs);
        void onAccessServerFeatureProvisionChangedNotify(FeatureProvision provision);
        void onAccessServerCustomedFeaturesChangedNotify(CustomedFeatures features);

        void onAccessServerInviteCallNotify(CallUrlInfoResponse callInfo);

        void onAccessServerUpdateProfilePicture(string pictureURL);
        void onAccessServerRebootNotify();
        void onAccessServerRecoveryNotify();
        void onAccessServerUpgradeNotify();
        /// <summary>
        /// One method covers both directions: isStart true signals a start and false signals a
        /// stop. The content control callback below has the same shape.
        /// </summary>
        void onAccessServerRecordControlNotify(bool isStart);
        void onAccessServerContentControlNotify(bool isStart);

        void onAccessServerCaptionNotify(CaptionNotify caption);
        void onAccessServerInDRCNotify(InDRCNotify inDRC);
        void onAccessServerDeltaTimeNotify(long deltaTime);

        void onAccessServerVoteSignature(ConfMgmtVoteSignature votesig);
        void onAccessServerVoteSignatureUser(ConfMgmtVoteSignatureUser user);
        void onAccessServerAnswerPublish(ConfMgmtAnswerPublish result);
        void onAccessServerCloseAnswerResult();

        void onAccessServerHandDownNotify();
        
        void onAccessServerValidateMailSuccessed();

        void onAccessServerExpDateInfoUpdate(string expDate, int effectiveDays);

        void onAccessServerUIStateNotify(string uiStateInfo);
        void onAccessServerPortExpireNotify();

        void onAccessServerInspection(bool start, string inspectionid);
        void onAccessServerHangUp();
        void onAccessServerSwitchCamera();

        void onNetWorkisAvailable();

        void onAccessServerQueryDomain(string content);
        void onAccessServerUserinfoUpdate(string content);
        void onAccessServerLayoutList(LayoutList list);

        void onAccessServerStateReport(StateReportRequest stateRequest);
        void onIMStatusChanged(string status);

        void onAccessServerTranslationSource(TranslationSource source);
        void onAccessServerTranslator(Translator translator);

        void onUpdateAggregateInterface();
    }
}
