using NetTopologySuite.Geometries;

namespace Cydaria.Cobalt.SDK.Models.Network.Offsets
{
    /// <summary>
    /// A flat object which a geometry can be mapped to.
    /// This can contain the geometry values, as well as direction settings.
    /// </summary>
    /// <remarks>
    /// This must match the shape of the following mssql type:
    /// CREATE TYPE [dbo].[extended_sql_geometry] AS TABLE(
    ///	[Geometry] [geometry] NOT NULL,
    ///	[IsStartGeometry] [bit] NOT NULL,
    ///	[IsEndGeometry] [bit] NOT NULL,
    ///	[StartPointDirection] [nvarchar](50) NOT NULL,
    ///	[EndPointDirection] [nvarchar](50) NOT NULL)
    ///	GO
    ///	
    ///
    /// Additional geometry types can be added to this object if needed (i.e EndGeometry, MidPointgeomtry)
    ///
    /// </remarks>
    public class ExtendedSqlGeometry
    {
        /// <summary>
        /// A geometry to pass to database.
        /// This is typically the geometry used to perform subsequent PostGres actions, i.e
        /// finding an intersect point or offset.
        /// </summary>
        public  LineString Geometry;

        /// <summary>
        /// Defines if the start point of the geometry should be considered.
        /// </summary>
        public bool IsStartGeometry = false;

        /// <summary>
        /// Defines if the end point of the geometry should be considered.
        /// </summary>
        public bool IsEndGeometry = false;

        /// <summary>
        /// Defines which direction the start geometry should face.
        /// This is currently redundant in the SP's as this property already exists
        /// as a field on the associated tables, however this gives us freedom to not store
        /// them in the database tables if we need, as updated the tables require interaction
        /// with multiple SDE's across the staging and production environment.
        /// </summary>
        public string StartPointDirection = "LEFT";

        /// <summary>
        /// Defines which direction the end geometry should face.
        /// This is currently redundant in the SP's as this property already exists
        /// as a field on the associated tables, however this gives us freedom to not store
        /// them in the database tables if we need, as updated the tables require interaction
        /// with multiple SDE's across the staging and production environment.
        /// </summary>
        public string EndPointDirection = "RIGHT";
    }
}
