namespace SolsaRa
{

    #region Enumerations

    /// <summary>
    /// Common enumerations for code reuseability.
    /// </summary>
    public enum HTTPMethods
    {
        /// <summary>
        /// Values follow declaration order, PUT 0 and POST 1. Reordering the members changes their
        /// numeric values.
        /// </summary>
        PUT,
        POST
    }
    #endregion
}
