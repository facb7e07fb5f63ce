/*
 * Contract for building an ActivitiesService bound to one package id.
 */
using System;

namespace Cydaria.Cobalt.App.Services.Activities
{
    public interface IActivitiesServiceFactory
    {
        ActivitiesService Create(System.Guid packageId);
    }
}
