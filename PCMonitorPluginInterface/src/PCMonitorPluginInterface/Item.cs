using System;
using System.Collections.Generic;
using System.Threading;

namespace ELLEDEX.Monitor.Client
{
    /// <summary>
    /// Base class for items
    /// </summary>
    public abstract class Item
    {
        // Store a title
        private string title;
        // Store a subtitle (optional)
        private string subtitle;
        // Store any user defined data (can be null)
        private object tag;

        /// <summary>
        /// Gets or sets the item's title
        /// </summary>
        public string Title {
            // Title may be null. It is also what ToString returns.
            get {
                return this.title;
            }
            set {
                this.title = value;
            }
        }

        /// <summary>
        /// Gets or sets the item's subtitle
        /// </summary>
        public string Subtitle {
            get {
                return this.subtitle;
            }
            set {
                this.subtitle = value;
            }
        }
        /// <summary>
        /// Gets or sets user data
        /// </summary>
        public object Tag {
            get {
                return this.tag;
            }
            set {
                this.tag = value;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title"></param>
        public Item( string title )
            : this( title, null )
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title"></param>
        /// <param name="subtitle"></param>
        public Item( string title, string subtitle )
        {
            this.title = title;
            this.subtitle = subtitle;
        }

        /// <summary>
        /// Returns the item title
        /// </summary>
        /// <returns>Item's title</returns>
        public override string ToString()
        {
            return this.title;
        }
    }

    /// <summary>
    /// A page item
    /// </summary>
    public sealed class PageItem : Item
    {
        private int pageId;

        /// <summary>
        /// Gets the id of the page
        /// </summary>
        public int PageId {
            get {
                return this.pageId;
            }
        }

        public PageItem( int pageId, string title )
            : this( pageId, title, null )
        {
        }

        public PageItem( int pageId, string title, string subtitle )
            : base( title, subtitle )
        {
            // Zero is accepted here, but Items.Add rejects page ids of zero or less. Only positive
            // page ids ever end up in a collection.
            if ( pageId < 0 ) {
                throw new Exception( "Page Id must be greater than 0" );
            }
            this.pageId = pageId;
        }
    }
    /// <summary>
    /// Base class for a command item
    /// </summary>
    public class CommandItem : Item
    {
        // The command id
        private int commandId;

        /// <summary>
        /// Gets the command's id
        /// </summary>
        public int CommandId {
            get {
                return this.commandId;
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandId">The command Id, will be the ID that will be send to the <see cref="ClientPlugin.CommandReceived"/> function when the command is executed. Note that it must be greater than zero.</param>
        /// <param name="title">The command title</param>
        public CommandItem( int commandId, string title )
            : this( commandId, title, null )
        {
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="commandId">The command Id, will be the ID that will be send to the <see cref="ClientPlugin.CommandReceived"/> function when the command is executed. Note that it must be greater than zero.</param>
        /// <param name="title">The command title</param>
        /// <param name="subtitle">The subtitle (optional can be null)</param>
        public CommandItem( int commandId, string title, string subtitle )
            : base( title, subtitle )
        {
            // Zero and negative ids are rejected. This id is the value later passed to
            // ClientPlugin.CommandReceived.
            if( commandId <= 0) {
                throw new Exception("Command Id must be greater than 0");
            }
            this.commandId = commandId;
        }

    }

    /// <summary>
    /// Item collection
    /// </summary>
    public sealed class Items : System.Collections.IEnumerable
    {
        private List<Item> list = new List<Item>();
        private Group group;

        /// <summary>
        /// Gets the associated group
        /// </summary>
        public Group Group {
            get {
                return this.group;
            }
        }

        /// <summary>
        /// Gets an item at the specified index
        /// </summary>
        public Item this[int index] {
            get {
                return this.list[index];
            }
        }

        /// <summary>
        /// Internal, so only this assembly creates collections. Each collection stays bound to one
        /// group for its lifetime.
        /// </summary>
        internal Items( Group group )
        {
            this.group = group;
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
        /// Adds a new item
        /// </summary>
        /// <param name="item">A command item</param>
        public void Add( Item item )
        {
            // Validation runs first. It throws on null, on a non-positive page or command id, or
            // on an id already used by an item of the same kind.
            this.Check( item );

            lock ( this.list ) {
                this.list.Add( item );
            }
        }

        /// <summary>
        /// removes an item
        /// </summary>
        /// <param name="item">A valid item</param>
        public void Remove( Item item )
        {
            lock ( this.list ) {
                this.list.Remove( item );
            }
        }

        /// <summary>
        /// Removes all items from the collection
        /// </summary>
        public void Clear()
        {
            lock ( this.list ) {
                this.list.Clear();
                this.list.TrimExcess();
            }
        }

        /// <summary>
        /// Finds an page item with the specified pageId
        /// </summary>
        /// <param name="pageId">The page Id to search for</param>
        /// <returns>The page found or null</returns>
        public PageItem FindPageItemWithId( int pageId )
        {
            // Returns the first match. Because Check forbids duplicate page ids, at most one item
            // can match.
            lock ( this.list ) {
                foreach ( Item item in this.list ) {
                    if ( item is PageItem ) {
                        if ( ( ( PageItem )item ).PageId == pageId ) {
                            return ( PageItem )item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Finds a command item with the specified commandId
        /// </summary>
        /// <param name="commandId">The command id to look for</param>
        /// <returns>The command item or null</returns>
        public CommandItem FindCommandItemWithId( int commandId )
        {
            // At most one item can match, because Check forbids duplicate command ids.
            lock ( this.list ) {
                foreach ( Item item in this.list ) {
                    if ( item is CommandItem ) {
                        if ( ( ( CommandItem )item ).CommandId == commandId ) {
                            return ( CommandItem )item;
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Pages and commands have separate id spaces, so a page and a command may both use id 5.
        /// SimpleItem and other item types skip every id check.
        /// </summary>
        private void Check( Item item )
        {
            if ( item == null ) {
                throw new Exception( "Invalid group item" );
            }

            // cid stays 0 for items that are neither pages nor commands. Both flags are then
            // false, so it is never compared.
            int cid = 0;
            bool isPageItem = false;
            bool isCommandItem = false;

            if ( item is PageItem ) {
                PageItem page = ( PageItem )item;
                if ( page.PageId <= 0 ) {
                    throw new Exception( "Invalid page item Id, it must be greater than zero" );
                }
                isPageItem = true;
                cid = page.PageId;
            }
            else if ( item is CommandItem ) {
                CommandItem command = ( CommandItem )item;
                if ( command.CommandId <= 0 ) {
                    throw new Exception( "Invalid command item Id, it must be greater than zero" );
                }
                isCommandItem = true;
                cid = command.CommandId;
            }

            lock ( this.list ) {
                foreach ( Item current in this.list ) {
                    // A new page is compared only against existing pages.
                    if ( ( current is PageItem ) && ( isPageItem ) ) {
                        if ( ( ( PageItem )current ).PageId == cid ) {
                            throw new Exception( "A page with the same Id already exist" );
                        }
                    }
                    else if ( current is CommandItem ) {
                        // A new command is compared only against existing commands.
                        if ( isCommandItem ) {
                            if ( ( ( CommandItem )current ).CommandId == cid ) {
                                throw new Exception( "A command with the same Id already exist" );
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Get enumerator
        /// </summary>
        /// <returns></returns>
        public System.Collections.IEnumerator GetEnumerator()
        {
            return this.list.GetEnumerator();
        }

    }
    /// <summary>
    /// Simple item
    /// </summary>
    public class SimpleItem : Item
    {
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="title"></param>
        public SimpleItem(string title)
            : base( title )
        {
        }
        /// <summary>
        /// A SimpleItem has no id, so neither Find method can return it.
        /// </summary>
        public SimpleItem( string title, string subtitle ) :
            base( title, subtitle )
        {
        }
    }
}
