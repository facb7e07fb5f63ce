/*
 * A user reduced to forename, surname and Id; each new instance gets a fresh random Guid unless Id
 * is set.
 */
using System;

namespace Cydaria.Cobalt.SDK.Models.Users
{
    public class TrimmedUser
    {
        public string Forename { get; set; }

        public string Surname { get; set; }

        public Guid Id { get; set; } = Guid.NewGuid();
    }
}
