/*
 * Implements IQueueManager on the calling side by turning each typed call into a byte-array round
 * trip through a QueueManagerProxy. Every method builds an object array whose first element is
 * AppInfo.CurrentSecuritySession, followed by the call's own arguments in order. It serializes
 * that array with the compression and encryption flags from AppInfo and invokes the proxy method
 * whose suffix equals the argument count. It then deserializes the reply with the same flags and
 * casts it to the return type. A finally block logs the elapsed milliseconds and both flags for
 * every call, whether it returns or throws.
 */
using System;
using System.Runtime.CompilerServices;

using lib.util;
using lib.service;
using lib.queue;
using lib.streaming;
using lib.log;
using lib.info;
using lib.data;
using lib.proxy;

namespace lib.proxy
{
  /// <summary>
  /// Holds no queue state of its own. Each call is independent, and only the proxy object set in
  /// the constructor is shared between them.
  /// </summary>
  public class QueueManagerProxyImpl : IQueueManager
  {
    //============================================================
    // <T>メンバ定義を行う。</T>
    //============================================================
    private string serviceName;
    /// <summary>
    /// Every method dereferences this without a null check.
    /// </summary>
    private QueueManagerProxy service; //サービス代行オブジェクト

    //============================================================
    /// <summary>
    /// QueueManagerProxyImplオブジェクトを生成する。
    /// </summary>
    /// 
    /// <param name="a_name">サービスオブジェクト名</param>
    /// <param name="a_service">サービス実体オブジェクト</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public
      QueueManagerProxyImpl(string a_name, object a_service)
    {
      serviceName = a_name;
      // An a_service of any other type throws InvalidCastException during construction. Null is
      // accepted here and fails only later, at the first remote call.
      service = (QueueManagerProxy)a_service;
    }

    //============================================================
    /// <summary>
    /// デバッグ文字出力を行う。
    /// </summary>
    /// 
    /// <param name="a_msg">メッセージ文字列、もしくはオブジェクト</param>
    /// <param name='a_param'>書式指定パラメータ</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    private void
      debugOut(object a_msg, params object[] a_param)
    {
      // Passes this instance so the log line can be attributed; the timing message in every
      // finally block goes through here.
      Library.debugOut(this, a_msg, a_param);
    }

    //============================================================
    /// <summary>
    /// サーバーサービスへの接続を確立する。。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      connectServerService()
    {
      // Returns at once: there is nothing to connect because the proxy object is already supplied
      // to the constructor.
      return;
    }

    //============================================================
    /// <summary>
    /// オブザーバーのフィルターの設定を行う。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      setDistributionFilter(
      string a_id, string a_queue_type, DistributionFilter a_filter, bool a_ready
      )
    {
      // The start time is taken before serialization, so the logged duration covers packing, the
      // remote call and unpacking, not only the round trip.
      DateTime t1 = DateTime.Now;
      // try/finally without catch: an exception from serialization, the proxy or deserialization
      // propagates to the caller, but only after the finally block has logged the timing.
      try {
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_id, a_queue_type, a_filter, a_ready
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array layout is [session, id, queue type, filter, ready], four arguments after the
        // session, hence the _4 method; returnData starts as null and holds whatever the proxy
        // assigns. The reply is still deserialized even though nothing is returned, so a reply
        // that fails to decode raises an exception here.
        service.setDistributionFilter_4(sendData, out returnData);
        //返値をデシリアル化して返す
        Library.deserializeFromByteArray(
          returnData
          , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
          );
      } finally {
        // Runs on success and on failure. For example, if t1 is 10:00:00.000 and this runs at
        // 10:00:00.250 with compression on and encryption off, the message is "run
        // setDistributionFilter t=250;c/e=True/False".
        debugOut(
          "run setDistributionFilter t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }



    //============================================================
    /// <summary>
    /// オブザーバーのフィルターの設定を行う。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      setDistributionFilter(
      string a_id, string a_queue_type, DistributionFilter a_filter
      , DistributionCallback a_callback, bool a_ready
      )
    {
      // Same timing, packing and logging as the four-argument overload; only the array content and
      // the target method differ.
      DateTime t1 = DateTime.Now;
      try {
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_id, a_queue_type, a_filter, a_callback, a_ready
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, id, queue type, filter, callback, ready]. The callback sits
        // before the ready flag and travels inside the serialized bytes like any other argument,
        // which makes five arguments and selects the _5 method.
        service.setDistributionFilter_5(sendData, out returnData);
        //返値をデシリアル化して返す
        Library.deserializeFromByteArray(
          returnData, AppInfo.isRemotingDataCompressed
                      , AppInfo.isRemotingDataEncrypted
          );
      } finally {
        // Logs under the same label as the other overload, so log lines alone do not tell the two
        // apart.
        debugOut(
          "run setDistributionFilter t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }



    //============================================================
    /// <summary>
    /// オブザーバーの有効設定を行う。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      setReady(
      string a_id, bool a_ready
      )
    {
      // Each method repeats this start-time, try and finally pattern; only the packed arguments,
      // the target method and the log label change.
      DateTime t1 = DateTime.Now;
      try {
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_id, a_ready
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, id, ready]; the reply is decoded and then dropped.
        service.setReady_2(sendData, out returnData);
        //返値をデシリアル化して返す
        Library.deserializeFromByteArray(
          returnData
          , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
          );
      } finally {
        debugOut(
          "run setReady t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }



    //============================================================
    /// <summary>
    /// キューにメッセージを積む。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      queueMessage(
      string a_queue_type, object a_obj
      )
    {
      DateTime t1 = DateTime.Now;
      try {
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_queue_type, a_obj
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, queue type, object]; a_obj reaches the proxy only as part of the
        // serialized bytes.
        service.queueMessage_2(sendData, out returnData);
        //返値をデシリアル化して返す
        Library.deserializeFromByteArray(
          returnData
          , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
          );
      } finally {
        debugOut(
          "run queueMessage t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }



    //============================================================
    /// <summary>
    /// キューにメッセージが残っている場合は削除する。削除の際にはﾀｲﾌﾟ名とｸﾗｲｱﾝﾄを鍵に削除する。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
      removeQueuedMessage(
      string a_queue_type, object a_obj
      )
    {
      DateTime t1 = DateTime.Now;
      try {
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_queue_type, a_obj
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // Same array layout as queueMessage, [session, queue type, object], but sent to
        // removeQueuedMessage_2.
        service.removeQueuedMessage_2(sendData, out returnData);
        //返値をデシリアル化して返す
        Library.deserializeFromByteArray(
          returnData
          , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
          );
      } finally {
        // The label removeQueuedMessage separates these log lines from queueMessage, even though
        // both calls send the same layout.
        debugOut(
          "run removeQueuedMessage t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }



    //============================================================
    /// <summary>
    /// 有効なDistributionFilterのリストを取得する。。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public System.Collections.IList
      getReadyDistributionFilters(
      string a_queue_type
      )
    {
      // Unlike the void methods, this one keeps the deserialized reply and returns it.
      DateTime t1 = DateTime.Now;
      try {
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_queue_type
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // Only [session, queue type] is sent. The reply is cast to IList: a null reply passes the
        // cast and is returned as null, while any non-list object throws InvalidCastException.
        service.getReadyDistributionFilters_1(sendData, out returnData);
        //返値をデシリアル化して返す
        System.Collections.IList res =
          (System.Collections.IList)
          Library.deserializeFromByteArray(
            returnData
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //デシリアル化した値を返す
        return res;
      } finally {
        // Runs after the return value is computed and before the method actually returns, so the
        // logged time includes the decode and the cast.
        debugOut(
          "run getReadyDistributionFilters t="
          + (DateTime.Now - t1).TotalMilliseconds
          + ";c/e=" + AppInfo.isRemotingDataCompressed + "/"
                 + AppInfo.isRemotingDataEncrypted
          );
      }
    }



    //============================================================
    /// <summary>
    /// フィルター設定を行う。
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
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_id, a_filter
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, id, filter]; the reply is decoded and then dropped.
        service.setFilter_2(sendData, out returnData);
        //返値をデシリアル化して返す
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
    /// データのリクエストを行う。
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
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_id, a_state
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, id, state]; a_state is forwarded as an untyped object inside the
        // serialized array.
        service.requestStreamingData_2(sendData, out returnData);
        //返値をデシリアル化して返す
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
    /// フィルター削除付き返信受取りを行う。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public StreamingFilter
      removeFilter(
      string a_id
      )
    {
      DateTime t1 = DateTime.Now;
      try {
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession,
              a_id
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // Only [session, id] is sent. The reply is cast to StreamingFilter, so null comes back as
        // null and any other type throws InvalidCastException.
        service.removeFilter_1(sendData, out returnData);
        //返値をデシリアル化して返す
        StreamingFilter res =
          (StreamingFilter)
          Library.deserializeFromByteArray(
            returnData
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //デシリアル化した値を返す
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
    /// 接続情報を取得する。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IPConnectionInfo
      getConnectionInfo()
    {
      // Needs no arguments, but the session is still packed, so the array sent is never empty.
      DateTime t1 = DateTime.Now;
      try {
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
            new object[] {AppInfo.CurrentSecuritySession
                         }
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array holds the session alone, matching the _0 suffix. The reply is cast to
        // IPConnectionInfo under the same null and type rules as the other methods that return a
        // value.
        service.getConnectionInfo_0(sendData, out returnData);
        //返値をデシリアル化して返す
        IPConnectionInfo res =
          (IPConnectionInfo)
          Library.deserializeFromByteArray(
            returnData
            , AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted
            );
        //デシリアル化した値を返す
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



  }//class QueueManagerProxyImpl
}//namespace lib.proxy
