/*
 * Expected exception that inserts the given message into the CannotRetrieveLocation format text,
 * with code 400.
 */
using Cydaria.Cobalt.Utilities.Errors;

namespace Cydaria.Cobalt.App.Models.Exceptions
{
    public class CannotRetrieveLocationException : ExpectedException
    {
        public CannotRetrieveLocationException(string message) : base(string.Format(Exceptions.CannotRetrieveLocation, message), 400) { }
    }
}
