namespace ELLEDEX.Monitor.Client
{
    /// <summary>
    /// The host supplies this through OnComputerInfo. The values are set only in the constructor
    /// and cannot change afterwards.
    /// </summary>
    public class ComputerInfo
    {
        #region Datamembers
        private string name;
        private string group;
        private bool inMaintenanceMode;
        #endregion

        #region Constructor
        /// <summary>
        /// Group may be null when groups are not used. No argument is validated.
        /// </summary>
        public ComputerInfo( string name, string group, bool inMaintenanceMode )
        {
            this.name = name;
            this.group = group;
            this.inMaintenanceMode = inMaintenanceMode;
        }
        #endregion

        #region Properties

        /// <summary>
        /// Computer name
        /// </summary>
        public string Name {
            get {
                return this.name;
            }
        }
        /// <summary>
        /// Group name or null if not used
        /// </summary>
        public string Group {
            get {
                return this.group;
            }
        }
        /// <summary>
        /// True if the client is in maintenance mode
        /// </summary>
        public bool InMaintenanceMode {
            get {
                return this.inMaintenanceMode;
            }
        }
        #endregion
    }
}
