/*
 * A read-only record of one received comment, handed to plugins by reference across AppDomain
 * boundaries. Its five values are set once in the constructor and have no setters. Its lifetime
 * override gives each remote reference a lease that expires, unlike the other plugin classes here,
 * which return null to never expire.
 */
using System;

namespace WhowatchCommentViewer.Plugin {
    /// <summary>
    /// プラグインを実装するアセンブリ側に返却されるコメントデータ
    /// 実装アセンブリ側はMarshalByRefObjectコンストラクタを継承するため
    /// シリアライズ可能であるべきである
    /// </summary>
    public class CommentData : MarshalByRefObject {
        /// <summary>
        /// ニックネーム
        /// </summary>
        public string Nickname { get; }

        /// <summary>
        /// コメント本文
        /// </summary>
        public string Comment { get; }

        /// <summary>
        /// ユーザ種別
        /// </summary>
        public string UserType { get; }

        /// <summary>
        /// 登録ユーザか
        /// </summary>
        public bool IsNgUser { get; }

        /// <summary>
        /// コメント履歴(放送開始時に受信したコメントリストに付与されたものか)
        /// </summary>
        public bool IsInitialCommentList { get; }

        /// <summary>
        /// The parameter order (nick, userType, isNgUser, comment, isInitialCommentList) differs
        /// from the property order, so callers must pass the comment text fourth, not second.
        /// </summary>
        public CommentData(string nick, string userType, bool isNgUser, string comment, bool isInitialCommentList) {
            Nickname = nick;
            UserType = userType;
            Comment = comment;
            IsNgUser = isNgUser;
            IsInitialCommentList = isInitialCommentList;
        }

        /// <summary>
        /// リモーティング寿命調整はMarshalByRefObject#InitializeLifetimeService()をオーバーライド
        /// 参照先のオブジェクト参照アドレスが異なるAppDomainで使用が終了した場合にガベージコレクが動くため、調整が必要
        /// また、参照アドレスが同じものを参照した場合、スポンサーシップが更新される
        /// </summary>
        /// <returns></returns>
        public override object InitializeLifetimeService() {
            System.Runtime.Remoting.Lifetime.ILease lease = (System.Runtime.Remoting.Lifetime.ILease)base.InitializeLifetimeService();
            // リモート オブジェクトの存続期間を構成するのは、Initial
            // 状態をサポートするクラスで、InitializeLifetimeService()
            // を使用することができます。
            if(lease.CurrentState == System.Runtime.Remoting.Lifetime.LeaseState.Initial) {
                // A new reference stays alive 5 minutes, sponsors get up to 10 minutes to answer a
                // renewal request, and each remote call tops the remaining time up to at least 10
                // seconds.
                lease.InitialLeaseTime = TimeSpan.FromMinutes(5); // 存続期間初期値
                lease.SponsorshipTimeout = TimeSpan.FromMinutes(10); //スポンサー側時間
                lease.RenewOnCallTime = TimeSpan.FromSeconds(10);
            }
            // Returning the lease rather than null lets the object be collected once no caller
            // renews it.
            return lease;
        }
    }
}
