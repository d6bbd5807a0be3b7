using System;

/// <summary>
/// Exception thrown when the validation check by checksum of new fetched data failed.
/// </summary>
public class InvalidCRCException : Exception {
    /// <summary>
    /// Every message starts with "invalid crc checksum: " followed by the given text.
    /// </summary>
    public InvalidCRCException(string message) : base("invalid crc checksum: " + message) { }
}
