using System;
using System.Windows.Forms;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;

namespace lib.exception {
    /// <summary>
    /// WARNINGの共通エラークラス
    /// </summary>
    [Serializable]
    public class AppWarningException : AppException{
        /// <summary>
        /// コンストラクタ
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppWarningException(string a_reskey) :    base(a_reskey){ }
        /// <summary>
        /// コンストラクタ
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public AppWarningException(string a_reskey, params string[] a_values) : base(a_reskey, a_values) { }
        /// <summary>
        /// シリアライズ系コンストラクタ
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        protected AppWarningException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
