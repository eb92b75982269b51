/*
 * Client side of the broadcast centre, in the form of the other …ProxyImpl classes: serializes
 * the session and the arguments, calls BroadcastCentreProxy and deserializes the result.
 */
using System;
using System.Runtime.CompilerServices;

using lib.util;
using lib.service;
using lib.remote;
using lib.streaming;
using lib.info;

namespace lib.proxy
{
  /// <summary>
  /// Client side of IBroadcastCentre. Each call packs its arguments into an object array headed by
  /// AppInfo.CurrentSecuritySession and turns the array into bytes with
  /// Library.serializeToByteArray, using the AppInfo compression and encryption flags. The bytes go
  /// to the matching BroadcastCentreProxy method, and the reply bytes are decoded with the flags as
  /// read again after the call.
  /// </summary>
  public class BroadcastCentreProxyImpl : IBroadcastCentre, IService
  {
    private string serviceName;
    /// <summary>
    /// Every call goes through this object; a null service given to the constructor only shows up
    /// when the first call throws NullReferenceException.
    /// </summary>
    private BroadcastCentreProxy service; //service proxy object

    [MethodImpl(MethodImplOptions.NoInlining)]
    public
      BroadcastCentreProxyImpl(string a_name, object a_service)
    {
      serviceName = a_name;
      // A service of another type fails here with InvalidCastException instead of on the first
      // call.
      service = (BroadcastCentreProxy)a_service;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    private void
      debugOut(object a_msg, params object[] a_param)
    {
      // Passing this makes Library log the line under this class's name.
      Library.debugOut(this, a_msg, a_param);
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      connectServerService()
    {
      // Nothing to do here: every call uses the service object given to the constructor.
      return;
    }

    //============================================================
    /// <summary>
    /// send a message
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      sendMsg(
      StreamingMessage a_obj
      )
    {
      // Taken before serializing, so the logged time covers packing, the remote call and
      // unpacking.
      DateTime t1 = DateTime.Now;
      // The finally block logs the time even when a step throws; the exception still reaches the
      // caller.
      try {
        //serialize the arguments
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_obj
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //call the service proxy
        byte[] returnData = null;
        // The number in the proxy method name equals the count of caller arguments packed after
        // the session: 1 here, 2 for setFilter_2, 0 for getConnectionInfo_0. The proxy fills
        // returnData.
        service.sendMsg_1(sendData, out returnData);
        //deserialize the result
        Library.deserializeFromByteArray(
          returnData
          , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
          );
      } finally {
        // Logs the elapsed milliseconds and both flags; a 12.5 ms call with compression only gives
        // "run sendMsg t=12.5;c/e=True/False".
        debugOut(
          "run sendMsg t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }

    //============================================================
    /// <summary>
    /// send a message to all sites
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      sendMsgToAllSite(
      StreamingMessage a_obj
      )
    {
      // Same timing, packing and logging as sendMsg; only the proxy method differs.
      DateTime t1 = DateTime.Now;
      try {
        //serialize the arguments
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_obj
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //call the service proxy
        byte[] returnData = null;
        // The payload has the same shape as in sendMsg, session then message. The reply is decoded
        // and its value dropped.
        service.sendMsgToAllSite_1(sendData, out returnData);
        //deserialize the result
        Library.deserializeFromByteArray(
          returnData
          , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
          );
      } finally {
        // A distinct label keeps this path apart from sendMsg in the log.
        debugOut(
          "run sendMsgToAllSite t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }

    //============================================================
    /// <summary>
    /// set the filter of a receiver
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      setFilter(
      string a_id, StreamingFilter a_filter
      )
    {
      DateTime t1 = DateTime.Now;
      try {
        //serialize the arguments
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_id, a_filter
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //call the service proxy
        byte[] returnData = null;
        // The array is sent in the order session, a_id, a_filter.
        service.setFilter_2(sendData, out returnData);
        //deserialize the result
        Library.deserializeFromByteArray(
          returnData
          , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
          );
      } finally {
        debugOut(
          "run setFilter t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }

    //============================================================
    /// <summary>
    /// request streaming data
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      requestStreamingData(
      string a_id, object a_state
      )
    {
      DateTime t1 = DateTime.Now;
      try {
        //serialize the arguments
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_id, a_state
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //call the service proxy
        byte[] returnData = null;
        // a_state is packed as a plain object beside a_id. The reply is decoded, but no value is
        // returned.
        service.requestStreamingData_2(sendData, out returnData);
        //deserialize the result
        Library.deserializeFromByteArray(
          returnData
          , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
          );
      } finally {
        debugOut(
          "run requestStreamingData t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }

    //============================================================
    /// <summary>
    /// remove the filter of a receiver
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public StreamingFilter
      removeFilter(
      string a_id
      )
    {
      // Unlike the void calls, this one hands the decoded reply back to the caller.
      DateTime t1 = DateTime.Now;
      try {
        //serialize the arguments
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_id
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //call the service proxy
        byte[] returnData = null;
        service.removeFilter_1(sendData, out returnData);
        //deserialize the result
        StreamingFilter res =
          (StreamingFilter)
          Library.deserializeFromByteArray(
            returnData
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        // The cast above passes a null reply through as null and throws InvalidCastException for a
        // reply of another type. The finally log runs after this value is computed.
        return res;
      } finally {
        debugOut(
          "run removeFilter t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }

    //============================================================
    /// <summary>
    /// get the connection information of the stream
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IPConnectionInfo
      getConnectionInfo()
    {
      DateTime t1 = DateTime.Now;
      try {
        //serialize the arguments
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //call the service proxy
        byte[] returnData = null;
        // Only the session is sent, hence the _0 suffix.
        service.getConnectionInfo_0(sendData, out returnData);
        //deserialize the result
        IPConnectionInfo res =
          (IPConnectionInfo)
          Library.deserializeFromByteArray(
            returnData
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        // The reply is cast to IPConnectionInfo; a null reply is returned as null.
        return res;
      } finally {
        debugOut(
          "run getConnectionInfo t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }
  }//class BroadcastCentreProxyImpl
}//namespace lib.proxy
