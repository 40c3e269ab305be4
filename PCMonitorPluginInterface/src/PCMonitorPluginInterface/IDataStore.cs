namespace ELLEDEX.Monitor.Client
{
    /// <summary>
    /// Once implemented it exposes permanently data storage functionality
    /// </summary>
    public interface IDataStore
    {
        /// <summary>
        /// Store a value to the global data store
        /// </summary>
        /// <param name="key">The key to identify the data</param>
        /// <param name="value">The value</param>
        void SetValueForKey( string key, string value );

        /// <summary>
        /// Gets the value for the specified key
        /// </summary>
        /// <param name="key">The key</param>
        /// <returns>The value (or null)</returns>
        string GetValueForKey( string key );
    }
}
