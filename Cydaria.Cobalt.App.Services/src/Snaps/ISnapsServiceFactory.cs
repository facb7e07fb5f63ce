/*
 * Declares creation of a SnapsService for a given package id.
 */
using System;

namespace Cydaria.Cobalt.App.Services.Snaps
{
    public interface ISnapsServiceFactory
    {
        SnapsService Create(Guid packageId);
    }
}
