/*
 * Implements IReportService on the calling side by sending each report, file and script request
 * through a ReportServiceProxy as serialized bytes. Each method packs
 * AppInfo.CurrentSecuritySession ahead of its own arguments and serializes the array with
 * AppInfo's compression and encryption flags. It then calls the proxy method whose suffix counts
 * those arguments, and deserializes and casts the reply with the same flags. The elapsed
 * milliseconds and both flags are logged in a finally block, so every call leaves a log line
 * whether it succeeds or throws.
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
  /// レポート作成サービスにProxyを組み込んだもの。
  /// </summary>
  public class ReportServiceProxyImpl : IReportService
  {
    //============================================================
    // メンバ定義を行う。
    //============================================================
    private string serviceName;
    /// <summary>
    /// Shared by all calls and never null-checked; a null passed to the constructor surfaces as a
    /// NullReferenceException at the first request.
    /// </summary>
    private ReportServiceProxy service; //サービス代行オブジェクト

    //============================================================
    /// <summary>
    /// ReportServiceProxyImplオブジェクトを生成する。
    /// </summary>
    ///
    /// <param name="a_name">サービスオブジェクト名</param>
    /// <param name="a_service">サービス実体オブジェクト</param>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public
    ReportServiceProxyImpl(string a_name, object a_service) 
    {
      serviceName = a_name;
      // This cast throws InvalidCastException if a_service is not a ReportServiceProxy.
      service = (ReportServiceProxy)a_service;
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
    debugOut(
      object a_msg,
      params object[] a_param
    )
    {
      // Every finally block routes its timing message through here with this instance attached.
      Library.debugOut( this, a_msg, a_param);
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
      // Does nothing; requests go straight to the proxy object supplied at construction.
      return;
    }
    //============================================================
    /// <summary>
    /// レポートを作成する。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ReportData
    getReport(
      ReportParam a_param
    )
    {
      // Taken before packing, so the logged time includes serialization, the proxy call and
      // deserialization.
      DateTime t1 = DateTime.Now;   // 最初の時刻
      // No catch: failures propagate to the caller after the finally block has logged.
      try{
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
                 new object[]{AppInfo.CurrentSecuritySession
                             ,a_param}
                ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                );

        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, param], one argument after the session, hence getReport_1.
        service.getReport_1( sendData,out returnData );

        //返値をデシリアル化して返す
        ReportData res =
          (ReportData)
          Library.deserializeFromByteArray(
                   returnData
                  ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                  );
        //デシリアル化した値を返す
        return res;
      }
      finally {
        // For example, with 1.5 s elapsed and both flags on, the line reads "run getReport
        // t=1500;c/e=True/True". The three-argument overload logs the same label, so the log
        // cannot tell the two apart.
        debugOut( "run getReport t="
                   + (DateTime.Now - t1).TotalMilliseconds
                   + ";c/e="+AppInfo.isRemotingDataCompressed+"/"
                            +AppInfo.isRemotingDataEncrypted
                   );
      }
    }

    //============================================================
    /// <summary>
    /// レポートを作成する。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public ReportData
    getReport(
      string a_sqlkey
      ,ParameterRow a_param_row
      ,ReportParam a_param
    )
    {
      // Same pattern as the single-parameter overload, with the SQL key and the parameter row
      // packed before the report parameter.
      DateTime t1 = DateTime.Now;   // 最初の時刻
      try{
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
                 new object[]{AppInfo.CurrentSecuritySession
                             ,a_sqlkey
                             ,a_param_row
                             ,a_param}
                ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                );

        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, sqlkey, param row, param]; three arguments route to getReport_3.
        service.getReport_3( sendData,out returnData );

        //返値をデシリアル化して返す
        ReportData res =
          (ReportData)
          Library.deserializeFromByteArray(
                   returnData
                  ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                  );
        //デシリアル化した値を返す
        return res;
      }
      finally {
        // Same label as the other overload.
        debugOut( "run getReport t="
                   + (DateTime.Now - t1).TotalMilliseconds
                   + ";c/e="+AppInfo.isRemotingDataCompressed+"/"
                            +AppInfo.isRemotingDataEncrypted
                   );
      }
    }
    //============================================================
    /// <summary>
    /// 指定リソースからファイルを取得する。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[]
    downloadFile(
      string a_tempfile_type,
      string a_filename
    )
    {
      DateTime t1 = DateTime.Now;   // 最初の時刻
      try{
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
                 new object[]{AppInfo.CurrentSecuritySession
                             ,a_tempfile_type
                             ,a_filename}
                ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                );

        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, file type, file name]. The file content comes back wrapped inside
        // the serialized reply, not as the raw file, and is cast to byte[]; a null reply yields
        // null.
        service.downloadFile_2( sendData,out returnData );

        //返値をデシリアル化して返す
        byte[] res =
          (byte[])
          Library.deserializeFromByteArray(
                   returnData
                  ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                  );
        //デシリアル化した値を返す
        return res;
      }
      finally {
        // Logged even when the cast to byte[] throws.
        debugOut( "run downloadFile t="
                   + (DateTime.Now - t1).TotalMilliseconds
                   + ";c/e="+AppInfo.isRemotingDataCompressed+"/"
                            +AppInfo.isRemotingDataEncrypted
                   );
      }
    }
    //============================================================
    /// <summary>
    /// 指定リソースから配列に含まれる最初に見つかったファイルを取得する。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public byte[]
    findFirstFile(
      string[] a_filenames
    )
    {
      DateTime t1 = DateTime.Now;   // 最初の時刻
      try{
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
                 new object[]{AppInfo.CurrentSecuritySession
                             ,a_filenames}
                ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                );

        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, name array]; the whole string array counts as one argument, hence
        // findFirstFile_1.
        service.findFirstFile_1( sendData,out returnData );

        //返値をデシリアル化して返す
        byte[] res =
          (byte[])
          Library.deserializeFromByteArray(
                   returnData
                  ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                  );
        //デシリアル化した値を返す
        return res;
      }
      finally {
        debugOut( "run findFirstFile t="
                   + (DateTime.Now - t1).TotalMilliseconds
                   + ";c/e="+AppInfo.isRemotingDataCompressed+"/"
                            +AppInfo.isRemotingDataEncrypted
                   );
      }
    }
    //============================================================
    /// <summary>
    /// 指定リソースからファイル名を取得する。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string[]
    getDirectories(
      string a_path,
      string a_pattern
    )
    {
      // getDirectories and getFiles send the same argument layout and differ only in target method
      // and log label.
      DateTime t1 = DateTime.Now;   // 最初の時刻
      try{
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
                 new object[]{AppInfo.CurrentSecuritySession
                             ,a_path
                             ,a_pattern}
                ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                );

        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, path, pattern]. The reply is cast to string[]: null passes
        // through and any other type throws InvalidCastException.
        service.getDirectories_2( sendData,out returnData );

        //返値をデシリアル化して返す
        string[] res =
          (string[])
          Library.deserializeFromByteArray(
                   returnData
                  ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                  );
        //デシリアル化した値を返す
        return res;
      }
      finally {
        // The label getDirectories keeps these lines distinct from getFiles in the log.
        debugOut( "run getDirectories t="
                   + (DateTime.Now - t1).TotalMilliseconds
                   + ";c/e="+AppInfo.isRemotingDataCompressed+"/"
                            +AppInfo.isRemotingDataEncrypted
                   );
      }
    }
    //============================================================
    /// <summary>
    /// 指定リソースからファイル名を取得する。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string[]
    getFiles(
      string a_path,
      string a_pattern
    )
    {
      DateTime t1 = DateTime.Now;   // 最初の時刻
      try{
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
                 new object[]{AppInfo.CurrentSecuritySession
                             ,a_path
                             ,a_pattern}
                ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                );

        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // Same [session, path, pattern] layout as getDirectories, sent instead to getFiles_2.
        service.getFiles_2( sendData,out returnData );

        //返値をデシリアル化して返す
        string[] res =
          (string[])
          Library.deserializeFromByteArray(
                   returnData
                  ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                  );
        //デシリアル化した値を返す
        return res;
      }
      finally {
        debugOut( "run getFiles t="
                   + (DateTime.Now - t1).TotalMilliseconds
                   + ";c/e="+AppInfo.isRemotingDataCompressed+"/"
                            +AppInfo.isRemotingDataEncrypted
                   );
      }
    }
    //============================================================
    /// <summary>
    /// 指定リソースにファイルを出力する。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public void
    uploadFile(
     byte[] a_data,
     string a_tempfile_type,
     string a_dest_filename
    )
    {
      // The data parameter comes first, and the packed array keeps that order behind the session.
      DateTime t1 = DateTime.Now;   // 最初の時刻
      try{
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
                 new object[]{AppInfo.CurrentSecuritySession
                             ,a_data
                             ,a_tempfile_type
                             ,a_dest_filename}
                ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                );

        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, data, file type, destination name]. The file bytes are nested in
        // the argument array and pass through the same serialization call, under the same
        // compression and encryption flags, as the other arguments. The reply is decoded and then
        // discarded.
        service.uploadFile_3( sendData,out returnData );

        //返値をデシリアル化して返す
        Library.deserializeFromByteArray(
                   returnData
                  ,AppInfo.isRemotingDataCompressed,AppInfo.isRemotingDataEncrypted
                  );
      }
      finally {
        debugOut( "run uploadFile t="
                   + (DateTime.Now - t1).TotalMilliseconds
                   + ";c/e="+AppInfo.isRemotingDataCompressed+"/"
                            +AppInfo.isRemotingDataEncrypted
                   );
      }
    }
    //============================================================
    /// <summary>
    /// FoxSqlに決められたパラメータ風文字列を引数にスクリプトを実行する。
    /// </summary>
    //============================================================
    [MethodImpl(MethodImplOptions.NoInlining)]
    public string
    runFoxScript(string a_command, ParameterRow a_param)
    {
      DateTime t1 = DateTime.Now;   // 最初の時刻
      // As in the other methods there is no catch block; an exception from any of the three steps
      // leaves the method after logging.
      try{
        //引数シリアル化
        byte[] sendData =
          Library.serializeToByteArray(
                 new object[]{AppInfo.CurrentSecuritySession
                             ,a_command
                             ,a_param}
                ,AppInfo.isRemotingDataCompressed
                ,AppInfo.isRemotingDataEncrypted
                );
        //サービス代理オブジェクト処理呼出し
        byte[] returnData = null;
        // The array is [session, command, parameter row]; two arguments route to runFoxScript_2.
        service.runFoxScript_2( sendData ,out returnData );

        //返値をデシリアル化して返す
        string res =(string)(
          Library.deserializeFromByteArray(
                   returnData
                  ,AppInfo.isRemotingDataCompressed
                  ,AppInfo.isRemotingDataEncrypted
                  )
          );
        //デシリアル化した値を返す
        return res;
      }
      finally {
        // The string cast runs before this block, so a reply of another type is still timed and
        // logged before its InvalidCastException reaches the caller.
        debugOut( "run runFoxScript t="
                   + (DateTime.Now - t1).TotalMilliseconds
                   + ";c/e="+AppInfo.isRemotingDataCompressed+"/"
                            +AppInfo.isRemotingDataEncrypted
                   );
      }
    }
  }
  //class
}
//namespace
