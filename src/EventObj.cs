/*
 * Defines the payload that CommonRemote.DataTrance hands to each SendReceiveMessage subscriber. An
 * EventObj carries EventNo and FunctionNo plus many optional members, each a plain data class
 * declared below. When a subscriber lives in another application domain, the EventObj is copied by
 * value through serialization, so every type reachable from it is marked Serializable; a member
 * whose type lacked the attribute would make that serialization throw. Nothing here fills members
 * in, so reference members start null and value members start at zero, and a receiver must check
 * each member it reads.
 */
using System.Collections.Generic;
using System.Data;

namespace ASM970.Lib.RemoteTransObject
{
    [System.Serializable]
    public class EventObj
    {
        public int EventNo { get; set; }
        /// <summary>
        /// FunctionNo is a plain int rather than FunctionNum, so any number fits; casting it to
        /// FunctionNum succeeds even for 5, which names no member, so a switch over the cast value
        /// needs a default case.
        /// </summary>
        public int FunctionNo { get; set; }

        /// <summary>
        /// Serialization stores the fields themselves rather than the properties, so renaming one
        /// of these l_ fields changes the serialized form the other side expects.
        /// </summary>
        private clsStartNotification l_StartNotice;
        public clsStartNotification StartNotice
        {
            get { return l_StartNotice; }
            set { l_StartNotice = value; }
        }

        private clsErrorNotification l_ErrorNotice;
        public clsErrorNotification ErrorNotice
        {
            get { return l_ErrorNotice; }
            set { l_ErrorNotice = value; }
        }

        private clsMonSelectNotification l_MonSelectNotice;
        public clsMonSelectNotification MonSelectNotice
        {
            get { return l_MonSelectNotice; }
            set { l_MonSelectNotice = value; }
        }

        private clsMonitorDivNotification l_MonDivNotice;
        public clsMonitorDivNotification MonDivNotice
        {
            get { return l_MonDivNotice; }
            set { l_MonDivNotice = value; }
        }

        private clsSelectPosNotification l_SelectPosNotice;
        public clsSelectPosNotification SelectPosNotice
        {
            get { return l_SelectPosNotice; }
            set { l_SelectPosNotice = value; }
        }

        public string RegistryName { get; set; }

        public bool OnOff { get; set; }

        /// <summary>
        /// Public field with no initializer, so RegistryNameList stays null until a sender assigns
        /// a list; the same holds for SyncPlayNoticeList and SyncTargetMonList.
        /// </summary>
        public List<string> RegistryNameList;

        private clsTimeNotification l_PlayTimeNotice;
        public clsTimeNotification PlayTimeNotice
        {
            get { return l_PlayTimeNotice; }
            set { l_PlayTimeNotice = value; }
        }

        public List<clsSyncPlaySetNotification> SyncPlayNoticeList;

        private clsSyncPlayCmdNotification l_SyncPlayCmdNotice;
        public clsSyncPlayCmdNotification SyncPlayCmdNotice
        {
            get { return l_SyncPlayCmdNotice; }
            set { l_SyncPlayCmdNotice = value; }
        }

        public List<int> SyncTargetMonList;

        private clsMonitorStateNotification l_MonitorStateNotice;
        public clsMonitorStateNotification MonitorStateNotice
        {
            get { return l_MonitorStateNotice; }
            set { l_MonitorStateNotice = value; }
        }

        public clsMultiCastAutoStart MultiCastAutoStart { get; set; }
        /// <summary>
        /// Key:IPAddress Port
        /// Value:ID,Password
        /// </summary>
        public Dictionary<string, string> AudioRecep { get; set; }
        /// <summary>
        /// Key:IPAddress Port
        /// Value:ID,Password
        /// </summary>
        public Dictionary<string, string> AudioTrans { get; set; }

        public List<string> GarsavikForDragzoom { get; set; }

        public List<ClsPrivacyMask> PrivacyMask { get; set; }

        /// <summary>
        /// A short holds only -32768 to 32767, so a wider zoom value must be cast down and would
        /// wrap.
        /// </summary>
        public short Zoom { get; set; }

        public ClsDragZoom DragZoomData { get; set; }

        /// <summary>
        /// Left unset, EndFromMonitor reads as Logout, because a new EventObj starts this enum at 0
        /// and Logout is 0; a receiver cannot tell an unset value from an explicit Logout.
        /// </summary>
        public EndReason EndFromMonitor { get; set; }
        public ClsGetHealthStatus GetHealthStatusReq { get; set; }
        public ClsHealthStatus HealthStatusNotice { get; set; }
        /// <summary>
        /// FunctionNum has separate HlsStatusNotice and HlsStatusNoticeList values, matching the
        /// single status here and the list form beside it.
        /// </summary>
        public List<ClsHealthStatus> HealthStatusNoticeList { get; set; }

        public string ServerIPA { get; set; }

        public ClsRecRddNotify RecRddNotify { get; set; }

        public int MonViewNum { get; set; }

        public bool IsFace { get; set; }

        public bool IsFaceReg { get; set; }

        public bool IsFaceSearch { get; set; }
        /// <summary>
        /// ASR-500v1条件検索時は、条件検索で返されたCameraID。
        /// 通常の条件検索時は、全て-1。
        /// </summary>
        public DataTable ASR500CamID { get; set; }

        /// <summary>
        /// Serializing copies the whole SelectedFaceImage byte array, so a large image enlarges
        /// every message that carries it.
        /// </summary>
        public ClsSelectedFaceNotify SelectedFace { get; set; }
        /// <summary>
        /// Whether the camera is fisheye camera or not.
        /// </summary>
        public bool IsFisheyeCamera { get; set; }

        public int MonitorWindowNumber { get; set; }

        public string OperationLogParam { get; set; }
        public string OpeLogFolderPath { get; set; }

        public short ScreenPosition { get; set; }
        public List<ClsImageInfo> ImageInfoList { get; set; }

        public List<string> FisheyeSupportModelList { get; set; }

        public ClsCameraControlInfo CameraControlInfo { get; set; }
    }


    #region クラス


    /// <summary>
    /// PortNo is an int here while ClsImageInfo.Port is a string, so moving a port between them
    /// needs a conversion that fails on non-numeric text.
    /// </summary>
    [System.Serializable]
    public class clsStartNotification
    {
        public string ASC970ServerIPAddress { get; set; }
        public string LocalIPAddress { get; set; }
        public int UserID { get; set; }
        public int PortNo { get; set; }
    }

    /// <summary>
    /// OccurredError, ErrorCode and ErrorCodeFull are independent ints; nothing here ties one to
    /// another or checks their range.
    /// </summary>
    [System.Serializable]
    public class clsErrorNotification
    {
        public int OccurredError { get; set; }
        public int ErrorCode { get; set; }
        public string ErrorMes { get; set; }
        public int MonitorNo { get; set; }
        public int ErrorCodeFull { get; set; }
        public string IPAddress { get; set; }
    }

    [System.Serializable]
    public class clsMonSelectNotification
    {
        public int MonitorSelectState { get; set; }
        public int MonitorCh { get; set; }
    }

    [System.Serializable]
    public class clsMonitorDivNotification
    {
        public short MonitorDivID { get; set; }
        public short MonitorDispPattern { get; set; }
    }

    /// <summary>
    /// These coordinates are short, unlike the int fields of Position, so copying a Position here
    /// needs an explicit cast that wraps in an unchecked context: 40000 becomes 40000 - 65536 =
    /// -25536.
    /// </summary>
    [System.Serializable]
    public class clsSelectPosNotification
    {
        public short PosX { get; set; }
        public short PosY { get; set; }
    }

    [System.Serializable]
    public class clsSyncPlaySetNotification
    {
        public int ChNo { get; set; }
        public string IPAddress { get; set; }
        public int DeviceType { get; set; }

        /// <summary>
        /// 再生画像ビューアとの通信時使用
        /// </summary>
        public int PortNum { get; set; }
        /// <summary>
        /// 再生画像ビューアとの通信時使用
        /// </summary>
        public string UserName { get; set; }
        /// <summary>
        /// 再生画像ビューアとの通信時使用
        /// </summary>
        public string PassWD { get; set; }
        public int DispCH { get; set; }
        /// <summary>
        /// PlayDateTime is a string here and in clsSyncPlayCmdNotification but a DateTime in
        /// clsTimeNotification, so here its format is whatever the sender wrote and the receiver
        /// must parse it.
        /// </summary>
        public string PlayDateTime { get; set; }
    }

    [System.Serializable]
    public class clsTimeNotification
    {
        //InstantPlayback only
        public int chNo { get; set; }
        public int PlayMode { get; set; }

        public System.DateTime PlayDateTime { get; set; }
        public int SyncMode { get; set; }
    }


    [System.Serializable]
    public class clsSyncPlayCmdNotification
    {
        public string PlayCmd { get; set; }
        public string PlayDateTime { get; set; }
        public int STEP { get; set; }
    }

    [System.Serializable]
    public class clsMonitorStateNotification
    {
        public int chNo { get; set; }
        public string MonitorState { get; set; }
    }

    [System.Serializable]
    public class clsMultiCastAutoStart
    {
        public int MultiCastAS { get; set; }
        /// <summary>
        /// The initializer creates IPROSUPPORT empty, so a new clsMultiCastAutoStart never starts
        /// with it null; Add with a key already present throws ArgumentException, while the indexer
        /// overwrites the old value.
        /// </summary>
        public System.Collections.Generic.Dictionary<string, int> IPROSUPPORT = new System.Collections.Generic.Dictionary<string, int>();
    }

    #endregion

    /// <summary>
    /// MaskingDataList starts null, so a mask with no regions may arrive as null rather than as an
    /// empty list.
    /// </summary>
    [System.Serializable]
    public class ClsPrivacyMask
    {
        public string IPAddress { get; set; }
        public int Channel { get; set; }
        public Position AspectRate { get; set; }
        /// <summary>
        /// マスク位置情報
        /// </summary>
        public List<MaskingData> MaskingDataList { get; set; }
    }

    [System.Serializable]
    public class Position
    {
        public int PosX { get; set; }
        public int PosY { get; set; }
    }

    /// <summary>
    /// MaskTop and MaskBottom are separate Position objects; nothing here checks how the two relate
    /// to each other.
    /// </summary>
    [System.Serializable]
    public class MaskingData
    {
        public int MaskID { get; set; }
        /// <summary>
        /// 0:黒、1：白
        /// </summary>
        public int Color { get; set; }

        public Position MaskTop { get; set; }

        public Position MaskBottom { get; set; }
    }

    [System.Serializable]
    public enum EndReason
    {
        Logout = 0,
        /// <summary>
        /// ASC-970全体終了
        /// </summary>      
        Exit = 1
    }

    /// <summary>
    /// EventArgs is itself serializable, so deriving from it keeps these payloads serializable and
    /// also lets them be passed to an EventHandler&lt;T&gt;.
    /// </summary>
    [System.Serializable]
    public class ClsDragZoom : System.EventArgs
    {
        public Position StartPosition { get; set; }
        public Position EndPosition { get; set; }
    }

    [System.Serializable]
    public class ClsGetHealthStatus : System.EventArgs
    {
        public List<string> IPAPortList { get; set; }
    }

    [System.Serializable]
    public class ClsHealthStatus : System.EventArgs
    {
        public string IPAPort { get; set; }
        public int HlsState { get; set; }
    }

    /// <summary>
    /// 遠隔-ASC間でやりとりされるデータ
    /// ASC-專用
    /// </summary>
    [System.Serializable]
    public class ClsRecRddNotify : System.EventArgs
    {
        public short xml_unitNumber { get; set; }
        public string xmlStr_MainRecorder { get; set; }
        public string xmlStr_RecRddStatus { get; set; }
        public string xmlStr_RecRddHistory { get; set; }
        public string xmlStr_BackupRecorder { get; set; }
    }

    [System.Serializable]
    public class ClsSelectedFaceNotify : System.EventArgs
    {
        public byte[] SelectedFaceImage { get; set; }
        /// <summary>
        /// 0:No Control,1:Search,2:Registration
        /// Operate number 
        /// </summary>
        public int OperateNo { get; set; }
    }

    /// <summary>
    /// Values are explicit and not contiguous: 5, 6, 8 and 30 to 41 name no member. A number sent
    /// as FunctionNo keeps its meaning only while each member keeps its assigned value, so changing
    /// one breaks agreement with the other side.
    /// </summary>
    [System.Serializable]
    public enum FunctionNum
    {
        Boot = 0,
        Terminate = 1,
        CgiServerStart = 2,

        Status = 3,
        Registry = 4,
        MonitorSelect = 7,
        ClickCenter = 9,
        MonitorDivide = 10,
        MonitorLock = 11,
        Osd = 12,
        Avmd = 13,

        SyncPlay = 14, //インスタントプレイバック
        PlayTimeInfo = 15, //インスタントプレイバック

        SyncSpecialPlay = 16, //通常、スロー、コマ送りモード
        DividStatusForSync = 17,

        SyncPlayStop = 18, //インスタントプレイバック

        Audio = 19,

        WheelZoom = 20,
        DragZoom = 21,

        ExitFromMonitor = 22,

        HlsStatusReq = 23,
        HlsStatusNotice = 24,
        HlsStatusNoticeList = 25,

        ServerIPANotify = 26,

        /// <summary>
        /// 冗長系記録装置データ表示指示通知
        /// </summary>
        RecRedundantNotify = 27,

        StopInstPlay = 28,
        StartInstPlay = 29,
        CameraControl = 42
    }

    /// <summary>
    /// Port is kept as a string here, so it is not checked as a number when set.
    /// </summary>
    [System.Serializable]
    public class ClsImageInfo
    {
        public short UnitID { get; set; }
        public string IPAddress { get; set; }
        public string Port { get; set; }
        public int Channel{ get; set; }
        public int ImageMode { get; set; }
        public int ImageType { get; set; }
        public string Model { get; set; }
        public int InstallationMethod { get; set; }
        public int MaxStreamNum { get; set; }
    }

    [System.Serializable]
    public class ClsCameraControlInfo
    {
        /// <summary>
        /// Zoom is a short while Pan and Tilt are int, so only Zoom is limited to the -32768 to
        /// 32767 range.
        /// </summary>
        public short Zoom { get; set; }
        public int Pan { get; set; }
        public int Tilt { get; set;} 
    }
}
