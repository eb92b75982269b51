/*
 * Exception that carries a message resource key and parameter values instead of finished text.
 * GetObjectData writes both under "reskey" and "values", and the protected constructor reads them
 * back under the same names, so they survive serialization.
 */
using System;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace lib.exception {
    /// <summary>
    /// 共通エラークラス: message resource key and its parameter values
    /// (Library.getLocalizedExceptionMessage makes the text)
    /// </summary>
    [Serializable]
    public class AppException : Exception {
        private string reskey;
        private string[] values;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppException(string a_reskey) : this(a_reskey, new string[0]) { }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppException(string a_reskey, params string[] a_values) : base(a_reskey) {
            reskey = a_reskey;
            // A null value array becomes empty, so an exception built here never returns null from
            // getValues.
            values = a_values == null ? new string[0] : a_values;
        }

        /// <summary>
        /// シリアライズ系コンストラクタ: key and values come back across remoting
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AppException(SerializationInfo info, StreamingContext context) : base(info, context) {
            reskey = info.GetString("reskey");
            values = (string[])info.GetValue("values", typeof(string[]));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override void GetObjectData(SerializationInfo info, StreamingContext context) {
            // Base data such as the message goes in first; the names added next must match those
            // read in the serialization constructor.
            base.GetObjectData(info, context);
            info.AddValue("reskey", reskey);
            info.AddValue("values", values, typeof(string[]));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string getReskey() {
            return reskey;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public string[] getValues() {
            return values;
        }
    }
}
