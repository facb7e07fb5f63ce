/*
 * Expected exception carrying the OffsetInvalid text, formatted without arguments, with code 400.
 */
using Cydaria.Cobalt.Utilities.Errors;

namespace Cydaria.Cobalt.App.Models.Exceptions
{
    public class OffsetInvalidException : ExpectedException
    {
        public OffsetInvalidException() : base(string.Format(Exceptions.OffsetInvalid), 400) { }
    }
}
