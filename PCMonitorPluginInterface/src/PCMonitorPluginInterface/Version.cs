using System;

namespace ELLEDEX.Monitor.Client
{
    /// <summary>
    /// Class representing pc monitor versions
    /// </summary>
    public class Version
    {
        /// <summary>
        /// There is no range check, so negative values are stored and formatted as given.
        /// </summary>
        private int major;
        private int minor;
        private int revision;

        /// <summary>
        /// Returns major version
        /// </summary>
        public int Major {
            get{
                return this.major;
            }
        }

        /// <summary>
        /// Returns minor version
        /// </summary>
        public int Minor {
            get{
                return this.minor;
            }
        }

        /// <summary>
        /// Returns revision version (should not be displayed if 0)
        /// </summary>
        public int Revision {
            get{
                return this.revision;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="major">Major Version</param>
        /// <param name="minor">Minor version</param>
        /// <param name="revision">Revision version</param>
        public Version( int major, int minor, int revision) {
            this.major = major;
            this.minor = minor;
            this.revision = revision;
        }

        /// <summary>
        /// String representation of version
        /// </summary>
        /// <returns></returns>
        public override string ToString() {
            // The revision is shown only when it is greater than zero. Version(2,1,0) gives "2.1"
            // and Version(2,1,3) gives "2.1.3".
            string ret = this.major.ToString() + "." + this.minor.ToString();
            if ( this.revision > 0 ) {
                ret += "." + this.revision.ToString();
            }
            return ret;
        }
    }
}
