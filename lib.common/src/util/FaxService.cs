namespace lib.util
{
 using System;
 using lib.info;


 /// <summary>
 /// Fax sending helpers. 
 /// </summary>
 public class FaxLib
 {
  private static void debugOut(object a_msg, params object[] a_param) { Library.debugOut("FaxLib", a_msg, a_param); }
  /// <summary>send a fax </summary>
  public static void send(string a_fax_server, Fax a_doc)
  {
   FaxLib.send(a_fax_server, a_doc, null);
  }

  /// <summary>send a fax </summary>
  public static void send(string a_fax_server, Fax a_doc, string a_doc_path)
  {
   throw new Exception("Feature under construction");
  }
 }
 /// <summary>Fax service event handler</summary> 
 public class FaxServiceEventHandler
 {
  public virtual void IncomingMessageAdded(Fax a_fax) { }
  public virtual void OutgoingJobAdded(Fax a_fax) { }
 }
}
