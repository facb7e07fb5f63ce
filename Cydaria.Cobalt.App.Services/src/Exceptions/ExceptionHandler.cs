/*
 * Builds the app's typed exceptions without throwing them, so callers write `throw
 * ExceptionHandler.X(...)` and the throw stays in their own method. Each factory only passes its
 * argument through to the matching exception's constructor, and every one is declared to return
 * the base Exception type.
 */
using Cydaria.Cobalt.App.Models.Exceptions;
using System;

namespace Cydaria.Cobalt.App.Services.Exceptions
{
    public static class ExceptionHandler
    {
        /// <summary>
        /// The tolerance is handed to the exception unchanged. GeometriesService passes its
        /// snapping tolerance to NoGeometry in the same way.
        /// </summary>
        public static Exception NoNetworkSegments(int tolerance)
        {
            return new NoNetworkSegmentsException(tolerance);
        }

        public static Exception NoGeometry(int tolerance)
        {
            return new NoGeometryException(tolerance);
        }

        public static Exception OffsetInvalid()
        {
            return new OffsetInvalidException();
        }

        public static Exception OffsetInvalidIntersectsOtherGeometry()
        {
            return new OffsetInvalidIntersectsOtherGeometryException();
        }

        public static Exception OffsetInvalidPickedPointsDifferentSideOfRoad()
        {
            return new OffsetInvalidPickedPointsDifferentSideOfRoadException();
        }

        /// <summary>
        /// Only a message string reaches the exception. GeolocatorService passes the failed GPS
        /// call's message here, not the exception object.
        /// </summary>
        public static Exception CannotRetrieveLocation(string message)
        {
            return new CannotRetrieveLocationException(message);
        }

        public static Exception NoInternet()
        {
            return new NoInternetException();
        }
    }
}
