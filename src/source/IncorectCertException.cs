using System;

namespace LANBETRO.Exceptions
{
    /// <summary>
    /// Výjimka pro chybný nebo nenalezený certifikát.
    /// </summary>
    public class IncorectCertException : Exception
    {
        /// <summary>
        /// Initialize exception with message.
        /// </summary>
        /// <param name="message">Popis chyby.</param>
        public IncorectCertException(string message)
            : base(message)
        {
        }
    }
}
