/*
 * Groups a run of user-detail pages into one serializable block for paged browsing, with
 * IsLastBlock marking whether more blocks follow and BlockCount carried as set.
 */
using System.ServiceModel;
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Data.Objects.DataClasses;

namespace GarreLix.RDB.Data.MembershipPlus
{
    [DataContract]
    public class UserDetailPageBlock
    {
        private int _blockCount;

        [DataMember]
        public int BlockCount
        {
            get { return _blockCount; }
            set { _blockCount = value; }
        }

        [DataMember]
        public bool IsLastBlock
        { get; set; }

        [DataMember]
        public UserDetailPage[] Pages
        { get; set; }
    }
}
