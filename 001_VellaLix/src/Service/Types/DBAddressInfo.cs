/*
 * Describes the server to connect to: the address shown to users, the real server address and its
 * HTTP and HTTPS ports. It is serialized as a data contract in a fixed member order. Setting the
 * server address records whether it is one of the two default cloud domains and may reset the
 * shown address. Equality, both operators and the hash code use only the server address and the
 * two ports, so entries that differ only in shown address or flags count as equal.
 */
using log4net;
using VellaLix.Utils.Common;
using VellaLix.Module.RestAPI;
using System;
using System.Runtime.Serialization;

namespace VellaLix.Service.Types
{
    [DataContract]
    public class DBAddressInfo: IEquatable<DBAddressInfo>
    {
        /// <summary>
        /// Read inside the mServerAddress setter, so it must be set before the server address for
        /// the shown-address reset to be skipped; Order 0 puts it first in the serialized data.
        /// </summary>
        [DataMember(Order = 0)]
        public bool isUserAssignDomain { get; set; } = false;

        private string displayAddress = GlobalDefs.ServerHost;
        [DataMember(Order = 1)]
        public string mDisplayAddress
        {
            get { return displayAddress; }
            set
            {
                displayAddress = value;
            }
        }

        /// <summary>
        /// Starts at the cloud domain, but a field initializer does not run the setter, so
        /// isInDefaultPartition stays false until mServerAddress is assigned.
        /// </summary>
        private string serverAddress = GlobalDefs.CloudDomainServer;

        [DataMember(Order = 2)]
        public string mServerAddress
        {
            get { return serverAddress; }
            set
            {
                serverAddress = value;
                // A null value is stored but leaves isInDefaultPartition and the shown address
                // unchanged.
                if (value != null)
                {
                    // The new value is lowered before the comparison and the constants are not, so
                    // an upper-case spelling matches only while the constants are themselves lower
                    // case.
                    if (mServerAddress.ToLower().Equals(GlobalDefs.CloudDomainServer) ||
                        mServerAddress.ToLower().Equals(GlobalDefs.EduCloudDomainServer))
                    {
                        isInDefaultPartition = true;
                        // Only a production build with no user-assigned domain snaps the shown
                        // address back to ServerHost; in every other case the shown address is
                        // kept.
                        if (!isUserAssignDomain)
                        {
                            if (GlobalDefs.IsProductionEnv)
                            {
                                mDisplayAddress = GlobalDefs.ServerHost;
                            }
                        }
                    }
                    else
                    {
                        isInDefaultPartition = false;
                    }
                }
            }
        }

        [DataMember(Order = 3)]
        public int mHttpPort = 80;

        [DataMember(Order = 4)]
        public int mHttpsPort = 443;

        [DataMember(Order = 5)]
        public bool hadReplaceDomain = false;

        [DataMember(Order = 6)]
        public bool isInDefaultPartition = false;

        public DBAddressInfo()
        {
        }

        public override string ToString()
        {
            return string.Format("mServerAddress:{0},mHttpPort:{1},mHttpsPort:{2}", mServerAddress, mHttpPort, mHttpsPort);
        }

        #region operators
        // 相当于C++/C的operator==重载
        public static bool operator ==(DBAddressInfo info1, DBAddressInfo info2)
        {
            // 同一个对象（包括两者都是null）
            if (ReferenceEquals(info1, info2))
            {
                return true;
            }

            // 不使用info1==null是因为这个操作符又会被调用一次,造成递归循环
            if (info1 is null)
            {
                return false;
            }

            if (info2 is null)
            {
                return false;
            }

            // Both sides are non-null at this point, so the typed Equals decides.
            return info1.Equals(info2);
        }

        // 相当于C++/C operator!=重载
        // !=必须成对与 ==操作
        public static bool operator !=(DBAddressInfo info1, DBAddressInfo info2)
        {
            //  使用!(info1== info2)是因为上面的==做了info null的检查
            return !(info1 == info2);
        }
        #endregion

        #region equals

        public override bool Equals(object other)
        {
            if (other is null)
            {
                return false;
            }
            
            // Optimization for a common success case.
            if (ReferenceEquals(this, other))
            {
                return true;
            }

            if (other is DBAddressInfo info)
            {
                // The string comparison is case-sensitive, so addresses that differ only in case
                // are unequal here, even though the setter treats them alike.
                return mServerAddress.Equals(info.mServerAddress) && 
                    mHttpPort.Equals(info.mHttpPort) && 
                    mHttpsPort.Equals(info.mHttpsPort);
            }
            return false;         
        }

        public bool Equals(DBAddressInfo other)
        {
            if (other is null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }

            // Return true if the fields match:
            return this.mServerAddress.Equals(other.mServerAddress) && 
                this.mHttpPort == other.mHttpPort &&
                this.mHttpsPort == other.mHttpsPort;
        }

        // override object.GetHashCode
        public override int GetHashCode()
        {
            // Computes ((17*23 + address)*23 + http)*23 + https; in the default unchecked context
            // the int arithmetic wraps on overflow instead of throwing.
            var hashcode = 17;
            hashcode = (hashcode * 23) + mServerAddress.GetHashCode();
            hashcode = (hashcode * 23) + mHttpPort.GetHashCode();
            hashcode = (hashcode * 23) + mHttpsPort.GetHashCode();
            return hashcode;
        }
        #endregion

        private static ILog log = LogManager.GetLogger(typeof(DBAddressInfo).Name);
    }
}
