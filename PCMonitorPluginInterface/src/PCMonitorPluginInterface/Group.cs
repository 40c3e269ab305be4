namespace ELLEDEX.Monitor.Client
{
    /// <summary>
    /// A command group
    /// </summary>
    public sealed class Group
    {
        private string title;
        private Items items;

        /// <summary>
        /// Returns the group's title
        /// </summary>
        public string Title {
            get {
                return this.title;
            }
            set {
                this.title = value;
            }
        }
        /// <summary>
        /// Returns the group's item
        /// </summary>
        public Items Items {
            get {
                return this.items;
            }
        }

        /// <summary>
        /// Constructor, title will be "Untitled"
        /// </summary>
        public Group()
            : this("Untitled")
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title">The group title</param>
        public Group(string title) {
            this.title = title;
            // The item collection is built once, bound to this group, and has no setter, so the
            // group keeps the same collection for its whole life.
            this.items = new Items(this);
        }

        /// <summary>
        /// Returns group's title
        /// </summary>
        /// <returns>The group's title</returns>
        public override string ToString() {
            // Returns null if the group was constructed with a null title.
            return this.title;
        }
    }
}
