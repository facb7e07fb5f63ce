/*
 * Creates one OffsetsService per package id. Each gets its own network geometry service from the
 * injected factory, while the calculation service, conversion service and logger are shared across
 * all instances.
 */
using Cydaria.Cobalt.App.Services.Convesions;
using Cydaria.Cobalt.App.Services.NetworkGeometries;
using Cydaria.Cobalt.App.Services.OffsetCalculations;
using MvvmCross.Logging;
using System;

namespace Cydaria.Cobalt.App.Services.Offsets
{
    public class OffsetsServiceFactory : IOffsetsServiceFactory
    {
        private readonly IOsNetworkGeometriesServiceFactory _osNetworkGeometriesServiceFactory;
        private readonly IOffsetCalculationsService _offsetCalculationsService;
        private readonly IConversionsService _conversionsService;
        private readonly IMvxLog _log;

        public OffsetsServiceFactory(IOsNetworkGeometriesServiceFactory osNetworkGeometriesServiceFactory, IOffsetCalculationsService offsetCalculationsService, IConversionsService conversionsService, IMvxLogProvider logProvider)
        {
            _osNetworkGeometriesServiceFactory = osNetworkGeometriesServiceFactory;
            _offsetCalculationsService = offsetCalculationsService;
            _conversionsService = conversionsService;
            // The logger is created once, under the OffsetsService category, so messages from
            // every service this factory builds share that category.
            _log = logProvider.GetLogFor<OffsetsService>();
        }

        public OffsetsService Create(Guid packageId)
        {
            return new OffsetsService(_osNetworkGeometriesServiceFactory.Create(packageId), _offsetCalculationsService, _conversionsService, _log, packageId);
        }
    }
}
