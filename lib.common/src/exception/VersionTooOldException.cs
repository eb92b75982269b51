/*
 * Builds an AppException from the fixed resource key "Error.VersionTooOld" plus a library name,
 * server version number and client version number.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;

namespace lib.exception {
    /// <summary>
    /// バージョンが古すぎた場合の例外
    /// </summary>
    [Serializable]
    public class VersionTooOldException : AppException {

        /// <summary>
        /// The three values are passed on in parameter order after the key.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public VersionTooOldException(string a_lib_name, string a_server_version_no, string a_client_version_no) : base("Error.VersionTooOld", a_lib_name, a_server_version_no, a_client_version_no) {
        }
    }
}
