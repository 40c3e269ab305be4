using System.Collections.Generic;
using System.Threading;

namespace ELLEDEX.Monitor.Client
{
    /// <summary>
    /// Group collection
    /// </summary>
    public sealed class Groups : System.Collections.IEnumerable
    {
        /// <summary>
        /// Add, Remove and Clear serialize on this list. The indexer, Count and the enumerator read
        /// it directly.
        /// </summary>
        private List<Group> list = new List<Group>();

        /// <summary>
        /// Gets a group at a specific location
        /// </summary>
        public Group this[int index] {
            get {
                return this.list[index];
            }
        }

        /// <summary>
        /// Gets the count
        /// </summary>
        public int Count {
            get {
                return this.list.Count;
            }
        }

        /// <summary>
        /// Adds a group
        /// </summary>
        /// <param name="group">A valid group</param>
        public void Add( Group group )
        {
            lock ( this.list ) {
                // No null check is made, and the same group can be added more than once.
                this.list.Add( group );
            }
        }

        /// <summary>
        /// Removes a group
        /// </summary>
        /// <param name="group">A valid group</param>
        public void Remove( Group group )
        {
            lock ( this.list ) {
                // Only the first matching group is removed. A group that is not present is
                // ignored.
                this.list.Remove( group );
            }
        }

        /// <summary>
        /// Removes all groups
        /// </summary>
        public void Clear()
        {
            lock ( this.list ) {
                this.list.Clear();
                // Also releases the backing array's capacity after emptying the list.
                this.list.TrimExcess();
            }
        }

        /// <summary>
        /// Get enumerator for collection
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.list.GetEnumerator();
        }
    }
}
