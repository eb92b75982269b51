/*
 * Remoting front of the broadcast centre, in the form of the other …Proxy classes: each method
 * takes the serialized arguments and hands back the serialized result.
 */
using System.Runtime.CompilerServices;

using lib.util;
using lib.service;
using lib.remote;
using lib.streaming;
using lib.info;

namespace lib.proxy
{
  public class BroadcastCentreProxy : lib.remote.AbstractServiceImpl
  {
    private BroadcastCentreProxy service; //service object

    //============================================================
    /// <summary>
    /// bind the service object registered under a_service_name
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void
      setSecureServiceImpl(
      string a_service_name
      )
    {
      service = (BroadcastCentreProxy)ObjectRepository.getServerSecureService(a_service_name);
    }

    #region remote service methods
    //============================================================
    /// <summary>
    /// send a message
    /// </summary>
    /// <param name="a_data">serialized arguments</param>
    /// <param name="a_return_data">serialized result</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      sendMsg_1(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      service.sendMsg_1(a_data, out a_return_data);
    }

    //============================================================
    /// <summary>
    /// send a message to all sites
    /// </summary>
    /// <param name="a_data">serialized arguments</param>
    /// <param name="a_return_data">serialized result</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      sendMsgToAllSite_1(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      service.sendMsgToAllSite_1(a_data, out a_return_data);
    }

    //============================================================
    /// <summary>
    /// set the filter of a receiver
    /// </summary>
    /// <param name="a_data">serialized arguments</param>
    /// <param name="a_return_data">serialized result</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      setFilter_2(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      service.setFilter_2(a_data, out a_return_data);
    }

    //============================================================
    /// <summary>
    /// request streaming data
    /// </summary>
    /// <param name="a_data">serialized arguments</param>
    /// <param name="a_return_data">serialized result</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      requestStreamingData_2(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      service.requestStreamingData_2(a_data, out a_return_data);
    }

    //============================================================
    /// <summary>
    /// remove the filter of a receiver
    /// </summary>
    /// <param name="a_data">serialized arguments</param>
    /// <param name="a_return_data">serialized result</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      removeFilter_1(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      service.removeFilter_1(a_data, out a_return_data);
    }

    //============================================================
    /// <summary>
    /// get the connection information of the stream
    /// </summary>
    /// <param name="a_data">serialized arguments</param>
    /// <param name="a_return_data">serialized result</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public virtual
      void
      getConnectionInfo_0(
      byte[] a_data
      , out byte[] a_return_data
      )
    {
      service.getConnectionInfo_0(a_data, out a_return_data);
    }
    #endregion remote service methods
  }//class
}//namespace
