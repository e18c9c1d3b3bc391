/*
 * Groups a run of role pages into one serializable block for paged browsing, with IsLastBlock
 * marking whether more blocks follow and BlockCount carried as set.
 */
using System.Runtime.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Data.Objects.DataClasses;

namespace GarreLix.RDB.Data.MembershipPlus
{
    [DataContract]
    public class RolePageBlock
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
        public RolePage[] Pages
        { get; set; }
    }
}
