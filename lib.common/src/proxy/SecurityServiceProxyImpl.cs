/*
 * Forwards security-service calls to a remote SecurityServiceProxy. Each call packs its arguments
 * into a byte array, invokes the matching wire method, and unpacks the byte-array reply into the
 * declared return type. Every request array starts with AppInfo.CurrentSecuritySession, followed
 * by the caller's arguments in parameter order, so the receiving side must read them in that same
 * order. Most calls compress and encrypt according to the AppInfo remoting flags; the
 * encryption-key, login, login-info, version and connection-info calls pass both flags as false
 * instead. Each call measures its own duration and writes the elapsed milliseconds and the flags
 * through debugOut in a finally block, so the log line appears whether the remote call returns or
 * throws.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Collections;
using lib.service;
using lib.structure;
using lib.remote;
using lib.log;
using lib.util;
using lib.info;
using lib.security;

namespace lib.proxy
{
    /// <summary>
    /// ｛proxy｝@ISecurityService
    /// </summary>
    public class SecurityServiceProxyImpl : ISecurityService, IService
    {
        /// <summary>
        /// Name handed in at construction, kept exactly as given.
        /// </summary>
        private String serviceName;
        /// <summary>
        /// Remote object that every call goes through. Each of its wire methods takes the packed
        /// request array and hands back the packed reply through an out parameter.
        /// </summary>
        private SecurityServiceProxy service;
        /// <summary>
        /// Takes the remote object typed as Object and casts it to SecurityServiceProxy. An object
        /// of any other type throws InvalidCastException right here. A null passes the cast and
        /// only fails, with NullReferenceException, at the first remote call. NoInlining on this
        /// constructor and on every method in the class keeps the JIT from inlining them, so each
        /// keeps its own stack frame.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SecurityServiceProxyImpl(String a_name, Object a_service)
        {
            this.serviceName = a_name;
            this.service = (SecurityServiceProxy)a_service;
        }
        /// <summary>
        /// print debug msg
        /// </summary>
        /// <param name="a_msg">debug msg</param>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void debugOut(Object a_msg, params Object[] a_param)
        {
            // Hands this instance to Library.debugOut as the source, together with the message and
            // any extra arguments, unchanged.
            Library.debugOut(this, a_msg, a_param);
        }
        #region ISecurityService Members

        /// <summary>
        /// Has an empty body, so a call returns at once without contacting the remote service.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void connectServerService()
        {
        }

        /// <summary>
        /// Fetches an encryption key from the server for the given token and a_encrypt_key value.
        /// Unlike most calls, it serializes the request and deserializes the reply with compression
        /// and encryption both off, whatever AppInfo says. The server therefore has to send this
        /// reply uncompressed and unencrypted as well.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public byte[] getEncryptionKey(String a_token, String a_encrypt_key)
        {
            // Start time for the elapsed figure logged in the finally block. A call that took 35
            // ms logs "t=35", or a fractional value such as 35.0021, since TotalMilliseconds is a
            // double.
            DateTime time = DateTime.Now;
            // Request flags fixed at false for this call. The log line reports these two, not the
            // reply flags.
            Boolean compress = false;
            Boolean encrypt = false;
            // Reply flags are separate locals but are also false, so the reply is read with
            // neither decompression nor decryption.
            Boolean result_compress = false;
            Boolean result_encrypt = false;
            try
            {
                // Request layout is {session, token, key}; the server has to read positions 0 to 2
                // in this order.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_token,
                    a_encrypt_key
                }, compress, encrypt);
                Byte[] result;
                // The numeric suffix on each wire method equals the number of caller arguments
                // packed after the session: two here (token and key). The same holds for every
                // other call in this class.
                this.service.getEncryptionKey_2(data, out result);
                // Casts the unpacked object to byte[]. A reply of another type throws
                // InvalidCastException, while a null reply comes back as null.
                return (Byte[])Library.deserializeFromByteArray(result, result_compress, result_encrypt);
            }
            finally
            {
                // Runs on success and on exception alike, so failed calls are still logged with
                // how long they took before failing.
                debugOut("run getEncryptionKey t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + compress + "/" + encrypt);
            }
        }
        /// <summary>
        /// Asks the server about a site, workstation and IP combination and returns its answer as a
        /// DataSet. Both directions use AppInfo.isRemotingDataCompressed and
        /// AppInfo.isRemotingDataEncrypted, so the server has to encode its reply with the same
        /// settings the client currently holds.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataSet checkValidStation(String a_site, String a_workstation, String a_ip)
        {
            DateTime time = DateTime.Now;
            try
            {
                // Request layout is {session, site, workstation, ip}.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_site,
                    a_workstation,
                    a_ip
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.checkValidStation_3(data, out result);
                // The reply is decoded with the AppInfo flags as read at this moment, which must
                // match how the server encoded it. A null reply comes back as null, and any
                // non-DataSet object throws InvalidCastException.
                return (DataSet)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                // Reads the AppInfo flags again for the log, so the line shows their values after
                // the call, not before it.
                debugOut("run checkValidStation t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Same check as checkValidStation with the user name added as a fifth array element. The
        /// reply is again cast to DataSet, and the wire method suffix rises to 4 to match the four
        /// caller arguments.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataSet checkValidStationAndUser(String a_site, String a_workstation, String a_ip, String a_user)
        {
            DateTime time = DateTime.Now;
            try
            {
                // Layout is {session, site, workstation, ip, user}; the user sits after the IP,
                // not after the workstation.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_site,
                    a_workstation,
                    a_ip,
                    a_user
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.checkValidStationAndUser_4(data, out result);
                return (DataSet)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run checkValidStationAndUser t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Sends a ClientSecuritySession to the server along with the caller's own current session
        /// and returns nothing. A failed check can therefore only reach the caller as an exception
        /// from the remote call or from decoding.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void checkValidSession(ClientSecuritySession a_sess)
        {
            DateTime time = DateTime.Now;
            try
            {
                // Two sessions travel in this array: position 0 is AppInfo.CurrentSecuritySession,
                // and position 1 is the session passed in, which need not be the same object.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_sess
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.checkValidSession_1(data, out result);
                // The decoded reply is discarded. The method's outcome is only whether the remote
                // call and the decoding complete or throw.
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run checkValidSession t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Sends a policy code, user and password to the server and returns nothing, so any
        /// rejection reaches the caller only as an exception.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void validatePassword(String a_policy_code, String a_user, String a_pw)
        {
            DateTime time = DateTime.Now;
            try
            {
                // Layout is {session, policy code, user, password}, the same shape that
                // checkUserPassword and the three-argument setPassword build.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy_code,
                    a_user,
                    a_pw
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.validatePassword_3(data, out result);
                // Reply decoded and dropped, as in every void method here.
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run validatePassword t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Builds the same request as validatePassword but sends it to checkUserPassword_3 and
        /// returns the server's SecurityServiceLoginInfo.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SecurityServiceLoginInfo checkUserPassword(String a_policy_code, String a_user, String a_pw)
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy_code,
                    a_user,
                    a_pw
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.checkUserPassword_3(data, out result);
                // A null reply returns null to the caller; an object of another type throws
                // InvalidCastException.
                return (SecurityServiceLoginInfo)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run checkUserPassword t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Three-argument overload: sends policy code, user and new password to setPassword_3 and
        /// returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void setPassword(String a_policy_code, String a_user, String a_pw)
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy_code,
                    a_user,
                    a_pw
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.setPassword_3(data, out result);
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run setPassword t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Four-argument overload: adds the IP as the last array element and calls setPassword_4.
        /// The two overloads reach different wire methods, so the remote side has to provide both.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void setPassword(String a_policy_code, String a_user, String a_pw, String a_ip)
        {
            DateTime time = DateTime.Now;
            try
            {
                // Layout is {session, policy, user, password, ip}; the IP is last so the first
                // four positions line up with the three-argument form.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy_code,
                    a_user,
                    a_pw,
                    a_ip
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.setPassword_4(data, out result);
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run setPassword t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Sends a policy code and user to the server's resetPasswordStatus_2 and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void resetPasswordStatus(String a_policy_code, String a_user)
        {
            DateTime time = DateTime.Now;
            try
            {
                // Layout is {session, policy code, user}, the same shape that getPasswordInfo
                // builds.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy_code,
                    a_user
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.resetPasswordStatus_2(data, out result);
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run resetPasswordStatus t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Asks the server to produce a password for a policy and user, and returns it as the
        /// String decoded from the reply. A null reply passes the cast and is returned as null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public String generatePassword(String a_policy, String a_user)
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy,
                    a_user
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.generatePassword_2(data, out result);
                return (String)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run generatePassword t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Overload that adds the IP as a third caller argument and so calls generatePassword_3
        /// instead of generatePassword_2.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public String generatePassword(String a_policy, String a_user, String a_ip)
        {
            DateTime time = DateTime.Now;
            try
            {
                // Layout is {session, policy, user, ip}.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy,
                    a_user,
                    a_ip
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.generatePassword_3(data, out result);
                return (String)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                // Both generatePassword overloads log under the same name, so their log lines
                // differ only in timing.
                debugOut("run generatePassword t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Returns the PasswordInfo the server holds for a policy code and user.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PasswordInfo getPasswordInfo(String a_policy_code, String a_user)
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy_code,
                    a_user
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.getPasswordInfo_2(data, out result);
                return (PasswordInfo)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getPasswordInfo t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }
        /// <summary>
        /// Sends a PasswordInfo for a policy code and user to setPasswordInfo_3 and returns
        /// nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void setPasswordInfo(String a_policy_code, String a_user, PasswordInfo a_info)
        {
            DateTime time = DateTime.Now;
            try
            {
                // The PasswordInfo object is packed as the last element, after the session, policy
                // code and user.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy_code,
                    a_user,
                    a_info
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.setPasswordInfo_3(data, out result);
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run setPasswordInfo t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Exchanges a SecurityServiceBeforeLoginInfo and a validation token for a
        /// SecurityServiceLoginInfo. Like getEncryptionKey, both directions use false flags
        /// regardless of AppInfo. The request still starts with AppInfo.CurrentSecuritySession,
        /// whatever that holds at this point.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SecurityServiceLoginInfo login(SecurityServiceBeforeLoginInfo a_login_info, String a_validation_token)
        {
            DateTime time = DateTime.Now;
            Boolean compress = false;
            Boolean encrypt = false;
            Boolean result_compress = false;
            Boolean result_encrypt = false;
            try
            {
                // Layout is {session, before-login info, validation token}.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_login_info,
                    a_validation_token
                }, compress, encrypt);
                Byte[] result;
                this.service.login_2(data, out result);
                // The reply is read with both flags false and cast to SecurityServiceLoginInfo; a
                // null reply returns null.
                return (SecurityServiceLoginInfo)Library.deserializeFromByteArray(result, result_compress, result_encrypt);
            }
            finally
            {
                // Logs the local false flags, not the AppInfo ones, matching what was actually
                // used for this call.
                debugOut("run login t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + compress + "/" + encrypt);
            }
        }

        /// <summary>
        /// Sends only the current session. The wire method has suffix 0 because no caller arguments
        /// follow the session.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void logout()
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.logout_0(data, out result);
                // Reply decoded and discarded; the call either completes or throws.
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run logout t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Returns a DataTable from the server for the given language code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable getAllFunction(String a_lang)
        {
            DateTime time = DateTime.Now;
            try
            {
                // Layout is {session, lang}, the same shape that getUserAccessFunction builds for
                // a different wire method.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_lang
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.getAllFunction_1(data, out result);
                return (DataTable)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getAllFunction t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Returns the server's status String for a language, policy code and user.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public String getLoginStatus(String a_lang, String a_policy_code, String a_user)
        {
            DateTime time = DateTime.Now;
            try
            {
                // The language comes first here, ahead of the policy code and user, unlike
                // getLoginInfo where it comes last.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_lang,
                    a_policy_code,
                    a_user
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.getLoginStatus_3(data, out result);
                return (String)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getLoginStatus t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Fetches a SecurityServiceBeforeLoginInfo for a site, workstation, user and language,
        /// with compression and encryption off in both directions. Its result type is the one that
        /// login takes as its first argument.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SecurityServiceBeforeLoginInfo getLoginInfo(String a_site, String a_workstation, String a_user, String a_lang)
        {
            DateTime time = DateTime.Now;
            Boolean compress = false;
            Boolean encrypt = false;
            Boolean result_compress = false;
            Boolean result_encrypt = false;
            try
            {
                // Layout is {session, site, workstation, user, lang}. Unlike
                // checkValidStationAndUser, there is no IP, and the language is the last element.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_site,
                    a_workstation,
                    a_user,
                    a_lang
                }, compress, encrypt);
                Byte[] result;
                this.service.getLoginInfo_4(data, out result);
                return (SecurityServiceBeforeLoginInfo)Library.deserializeFromByteArray(result, result_compress, result_encrypt);
            }
            finally
            {
                debugOut("run getLoginInfo t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + compress + "/" + encrypt);
            }
        }

        /// <summary>
        /// Returns the server's client customization data, sending only the current session.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDictionary getClientCustomization()
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.getClientCustomization_0(data, out result);
                // Cast to the non-generic IDictionary, so any dictionary type the server sends
                // passes the cast.
                return (IDictionary)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getClientCustomization t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Returns the AppVersion for a site, with both flags off in both directions.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public AppVersion getVersionInfo(String a_site)
        {
            DateTime time = DateTime.Now;
            Boolean compress = false;
            Boolean encrypt = false;
            Boolean result_compress = false;
            Boolean result_encrypt = false;
            try
            {
                // Layout is {session, site}, the same shape as the one-argument getConnectionInfo.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_site
                }, compress, encrypt);
                Byte[] result;
                this.service.getVersionInfo_1(data, out result);
                return (AppVersion)Library.deserializeFromByteArray(result, result_compress, result_encrypt);
            }
            finally
            {
                debugOut("run getVersionInfo t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + compress + "/" + encrypt);
            }
        }

        /// <summary>
        /// Returns a DataTable for the given language from getUserAccessFunction_1.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable getUserAccessFunction(String a_lang)
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_lang
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.getUserAccessFunction_1(data, out result);
                return (DataTable)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getUserAccessFunction t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Returns an IDictionary from the server, sending only the current session, in the same
        /// way getClientCustomization does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public IDictionary getUserRemarks()
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.getUserRemarks_0(data, out result);
                return (IDictionary)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getUserRemarks t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Returns a DataTable for a policy code.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable getPasswordPolicy(String a_policy)
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.getPasswordPolicy_1(data, out result);
                return (DataTable)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getPasswordPolicy t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Sends a policy code to removePasswordPolicyCache_1, using the same request shape as
        /// getPasswordPolicy, and returns nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void removePasswordPolicyCache(String a_policy)
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_policy
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.removePasswordPolicyCache_1(data, out result);
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run removePasswordPolicyCache t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Sends a site, policy, remark and SecuritySession to logLoginSuccess_4 and returns
        /// nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void logLoginSuccess(String a_site, String a_policy, String a_remark, SecuritySession a_sess)
        {
            DateTime time = DateTime.Now;
            try
            {
                // The SecuritySession argument travels as element 4, separate from the caller's
                // current session at element 0; the two can be different sessions.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_site,
                    a_policy,
                    a_remark,
                    a_sess
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.logLoginSuccess_4(data, out result);
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run logLoginSuccess t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Same as logLoginSuccess plus an error string as the sixth element, so the call goes to
        /// logLoginFailure_5.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void logLoginFailure(String a_site, String a_policy, String a_remark, SecuritySession a_sess, String a_error)
        {
            DateTime time = DateTime.Now;
            try
            {
                // Layout is {session, site, policy, remark, session argument, error}; the error is
                // last.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_site,
                    a_policy,
                    a_remark,
                    a_sess,
                    a_error
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.logLoginFailure_5(data, out result);
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run logLoginFailure t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Same request shape as logLoginSuccess, sent to the separate logLogout_4 wire method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void logLogout(String a_site, String a_policy, String a_remark, SecuritySession a_sess)
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_site,
                    a_policy,
                    a_remark,
                    a_sess
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.logLogout_4(data, out result);
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run logLogout t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Returns the SecuritySession the server finds for a site and session id; a null reply is
        /// returned as null.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public SecuritySession getLoginSession(String a_site, String a_session_id)
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_site,
                    a_session_id
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.getLoginSession_2(data, out result);
                return (SecuritySession)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getLoginSession t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Returns a DataTable from the server, sending only the current session.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public DataTable getAllLoginSessions()
        {
            DateTime time = DateTime.Now;
            try
            {
                // The blank line inside the initializer adds nothing, so the array still holds one
                // element.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession

                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.getAllLoginSessions_0(data, out result);
                return (DataTable)Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run getAllLoginSessions t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Sends a target session id to forceLogout_1 behind the caller's own session and returns
        /// nothing.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public void forceLogout(String a_sess_id)
        {
            DateTime time = DateTime.Now;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_sess_id
                }, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
                Byte[] result;
                this.service.forceLogout_1(data, out result);
                Library.deserializeFromByteArray(result, AppInfo.isRemotingDataCompressed, AppInfo.isRemotingDataEncrypted);
            }
            finally
            {
                debugOut("run forceLogout t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + AppInfo.isRemotingDataCompressed + "/" + AppInfo.isRemotingDataEncrypted);
            }
        }

        /// <summary>
        /// Returns the RemoteInfo for a site, with both flags off in both directions, in the same
        /// way getVersionInfo does.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RemoteInfo getConnectionInfo(String a_site)
        {
            DateTime time = DateTime.Now;
            Boolean compress = false;
            Boolean encrypt = false;
            Boolean result_compress = false;
            Boolean result_encrypt = false;
            try
            {
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_site
                }, compress, encrypt);
                Byte[] result;
                this.service.getConnectionInfo_1(data, out result);
                return (RemoteInfo)Library.deserializeFromByteArray(result, result_compress, result_encrypt);
            }
            finally
            {
                debugOut("run getConnectionInfo t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + compress + "/" + encrypt);
            }
        }

        /// <summary>
        /// Overload that adds a connect mode and calls getConnectionInfo_2, also with both flags
        /// off.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public RemoteInfo getConnectionInfo(String a_site, String a_connect_mode)
        {
            DateTime time = DateTime.Now;
            Boolean compress = false;
            Boolean encrypt = false;
            Boolean result_compress = false;
            Boolean result_encrypt = false;
            try
            {
                // Layout is {session, site, connect mode}.
                Byte[] data = Library.serializeToByteArray(new Object[] {
                    AppInfo.CurrentSecuritySession,
                    a_site,
                    a_connect_mode
                }, compress, encrypt);
                Byte[] result;
                this.service.getConnectionInfo_2(data, out result);
                return (RemoteInfo)Library.deserializeFromByteArray(result, result_compress, result_encrypt);
            }
            finally
            {
                // Both getConnectionInfo overloads log under the same name, so their log lines
                // cannot be told apart by name.
                debugOut("run getConnectionInfo t=" + (DateTime.Now - time).TotalMilliseconds
                    + ";c/e=" + compress + "/" + encrypt);
            }
        }

        #endregion
    }
}
