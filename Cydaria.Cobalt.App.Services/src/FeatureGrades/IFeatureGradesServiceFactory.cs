/*
 * Contract for creating a FeatureGradesService bound to one package id.
 */
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.FeatureGrades
{
    public interface IFeatureGradesServiceFactory
    {
        FeatureGradesService Create(System.Guid packageId);
    }
}
