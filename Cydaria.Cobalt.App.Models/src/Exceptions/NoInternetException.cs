/*
 * Expected exception using the NoInternet text, formatted with no arguments, with code 400.
 */
using Cydaria.Cobalt.Utilities.Errors;

namespace Cydaria.Cobalt.App.Models.Exceptions
{
    public class NoInternetException : ExpectedException
    {
        public NoInternetException() : base(string.Format(Exceptions.NoInternet), 400) { }
    }
}
