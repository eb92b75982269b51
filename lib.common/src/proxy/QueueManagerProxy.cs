/*
 * Relays queue-manager calls that arrive as opaque byte arrays to a server-side object looked up
 * by name. setSecureServiceImpl must run first: it resolves the registered object from
 * ObjectRepository and stores it. After that, every relay method hands its a_data array to the
 * same-named method on that object and passes back whatever a_return_data it produces. No method
 * here reads, checks or rewrites the bytes; packing and unpacking happen in QueueManagerProxyImpl.
 * The numeric suffix on each method matches the number of arguments that caller packs after the
 * security session.
 */
using System.Runtime.Remoting;
using System.Runtime.Remoting.Messaging;
using System.Runtime.Remoting.Channels;
using System.Runtime.Remoting.Channels.Tcp;
using System.Runtime.CompilerServices;

using lib.util;
using lib.service;
using lib.remote;
using lib.queue;
using lib.streaming;
using lib.info;
using lib.log;
using lib.data;

namespace lib.proxy
{
  /// <summary>
  /// このクラスはサービス提供側からのメッセージをサービス受取り側の環境上で再現できるようにメッセージの受取・配送を行います。
  /// </summary>
  public class QueueManagerProxy : lib.remote.AbstractServiceImpl
  {
    /// <summary>
    /// Target of every relay. It stays null until setSecureServiceImpl has run, so a relay method
    /// called before that fails with a NullReferenceException.
    /// </summary>
    private QueueManagerProxy service; //サービス提供オブジェクト

    //============================================================
    /// <summary>
    /// サービス提供オブジェクトを関連付ける。
    /// </summary>
    /// 
    /// <param name="a_service_name">サービス提供オブジェクトの登録名</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void
      setSecureServiceImpl(
      string a_service_name
      )
    {
      // The looked-up object is cast to QueueManagerProxy, so a registration of any other type
      // throws InvalidCastException here. Because the relay methods are virtual, each forwarded
      // call runs the override belonging to the resolved object's runtime type.
      service = (QueueManagerProxy)ObjectRepository.getServerSecureService(a_service_name);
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
      // Hands this instance, the message and its format arguments to Library.debugOut unchanged.
      Library.debugOut(this, a_msg, a_param);
    }


    #region サービス提供メソッドのリモート化
    //============================================================
    /// <summary>
    /// オブザーバーのフィルターの設定を行う。
    /// <para>サービス提供メソッドをリモート環境で実行する</para>
    /// </summary>
    /// <param name="a_data">パラメータのbyte配列化</param>
    /// <param name="a_return_data">戻り値のbyte配列化</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      setDistributionFilter_4(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      // Carries the four-argument filter call (id, queue type, filter, ready flag) packed by
      // QueueManagerProxyImpl. a_return_data is assigned only by the resolved object, so whatever
      // it writes, including null, reaches the caller as is.
      service.setDistributionFilter_4(a_data, out a_return_data);
    }



    //============================================================
    /// <summary>
    /// オブザーバーのフィルターの設定を行う。
    /// <para>サービス提供メソッドをリモート環境で実行する</para>
    /// </summary>
    /// <param name="a_data">パラメータのbyte配列化</param>
    /// <param name="a_return_data">戻り値のbyte配列化</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      setDistributionFilter_5(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      // Five-argument variant: the packed array also holds a DistributionCallback between the
      // filter and the ready flag. It must stay separate from setDistributionFilter_4, whose array
      // has one element fewer.
      service.setDistributionFilter_5(a_data, out a_return_data);
    }



    //============================================================
    /// <summary>
    /// オブザーバーの有効設定を行う。
    /// <para>サービス提供メソッドをリモート環境で実行する</para>
    /// </summary>
    /// <param name="a_data">パラメータのbyte配列化</param>
    /// <param name="a_return_data">戻り値のbyte配列化</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      setReady_2(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      // The array holds the session, an observer id and a ready flag, two arguments after the
      // session.
      service.setReady_2(a_data, out a_return_data);
    }



    //============================================================
    /// <summary>
    /// キューにメッセージを積む。
    /// <para>サービス提供メソッドをリモート環境で実行する</para>
    /// </summary>
    /// <param name="a_data">パラメータのbyte配列化</param>
    /// <param name="a_return_data">戻り値のbyte配列化</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      queueMessage_2(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      // The array holds the session, the queue type and the message object to enqueue.
      service.queueMessage_2(a_data, out a_return_data);
    }



    //============================================================
    /// <summary>
    /// キューにメッセージが残っている場合は削除する。削除の際にはﾀｲﾌﾟ名とｸﾗｲｱﾝﾄを鍵に削除する。
    /// <para>サービス提供メソッドをリモート環境で実行する</para>
    /// </summary>
    /// <param name="a_data">パラメータのbyte配列化</param>
    /// <param name="a_return_data">戻り値のbyte配列化</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      removeQueuedMessage_2(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      // Same argument layout as queueMessage_2 (queue type and object), so the two differ only in
      // which remote method receives the bytes.
      service.removeQueuedMessage_2(a_data, out a_return_data);
    }



    //============================================================
    /// <summary>
    /// 有効なDistributionFilterのリストを取得する。。
    /// <para>サービス提供メソッドをリモート環境で実行する</para>
    /// </summary>
    /// <param name="a_data">パラメータのbyte配列化</param>
    /// <param name="a_return_data">戻り値のbyte配列化</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      getReadyDistributionFilters_1(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      // Only the queue type follows the session; the caller expects the returned bytes to decode
      // to an IList.
      service.getReadyDistributionFilters_1(a_data, out a_return_data);
    }



    //============================================================
    /// <summary>
    /// フィルター設定を行う。
    /// <para>サービス提供メソッドをリモート環境で実行する</para>
    /// </summary>
    /// <param name="a_data">パラメータのbyte配列化</param>
    /// <param name="a_return_data">戻り値のbyte配列化</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      setFilter_2(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      // The array holds the session, an id and a StreamingFilter.
      service.setFilter_2(a_data, out a_return_data);
    }



    //============================================================
    /// <summary>
    /// データのリクエストを行う。。
    /// <para>サービス提供メソッドをリモート環境で実行する</para>
    /// </summary>
    /// <param name="a_data">パラメータのbyte配列化</param>
    /// <param name="a_return_data">戻り値のbyte配列化</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      requestStreamingData_2(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      // The array holds the session, an id and a state object that is passed through untouched.
      service.requestStreamingData_2(a_data, out a_return_data);
    }



    //============================================================
    /// <summary>
    /// フィルター削除付き返信受取りを行う。
    /// <para>サービス提供メソッドをリモート環境で実行する</para>
    /// </summary>
    /// <param name="a_data">パラメータのbyte配列化</param>
    /// <param name="a_return_data">戻り値のbyte配列化</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      removeFilter_1(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      // Only an id follows the session; the caller decodes the reply as the removed
      // StreamingFilter.
      service.removeFilter_1(a_data, out a_return_data);
    }



    //============================================================
    /// <summary>
    /// 接続情報を取得する。
    /// <para>サービス提供メソッドをリモート環境で実行する</para>
    /// </summary>
    /// <param name="a_data">パラメータのbyte配列化</param>
    /// <param name="a_return_data">戻り値のbyte配列化</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      getConnectionInfo_0(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      // Suffix 0: the array carries nothing but the security session, and the reply decodes to an
      // IPConnectionInfo.
      service.getConnectionInfo_0(a_data, out a_return_data);
    }

    #endregion サービス提供メソッドのリモート化
  }//class
}//namespace
