/*
 * Contract for creating a ConditionSetsService bound to one package id.
 */
using System;

namespace Cydaria.Cobalt.App.Services.ConditionSets
{
    public interface IConditionSetsServiceFactory
    {
        ConditionSetsService Create(System.Guid packageId);
    }
}
