/*
 * Shows a popup for a map tap by finding the feature under the tapped point and filling bindable
 * title, label and value properties from it. Each DisplayPopup overload first clears selection
 * over a wide area around the tap, then queries a small area and selects the first hit. It then
 * fills the title, labels and values and shows the popup. The FeatureLayer overload builds rows
 * from fixed attribute names chosen by the table's display name. The FeatureCollectionLayer
 * overload records the entity type and id, looks up picklist text for Status and Type, and enables
 * ViewCommand, which navigates by the stored type and id to that entity's contents screen.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Esri.ArcGISRuntime.Data;
using Esri.ArcGISRuntime.Geometry;
using Esri.ArcGISRuntime.Mapping;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.Models.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.Models.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.Models.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.Models.Geometries;
using Cydaria.Cobalt.App.Models.InventoryItems.ExistingInventoryItem;
using Cydaria.Cobalt.App.Models.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.Models.Popup;
using Cydaria.Cobalt.App.Models.SlopeGeometries.ExistingSlopeGeometry;
using Cydaria.Cobalt.App.Services.Picklists;
using Cydaria.Cobalt.App.ViewModels.ConditionItems.ExistingConditionItem;
using Cydaria.Cobalt.App.ViewModels.ConditionSets.ExistingConditionSet;
using Cydaria.Cobalt.App.ViewModels.GeotechnicalAssets.ExistingGeotechnicalAsset;
using Cydaria.Cobalt.App.ViewModels.InventoryItems.ExistingInventoryItems;
using Cydaria.Cobalt.App.ViewModels.InventorySets.ExistingInventorySet;
using Cydaria.Cobalt.App.ViewModels.Locations.ExistingSlopeGeometry;
using Cydaria.Cobalt.SDK.Models.Picklists;
using MvvmCross.Commands;
using MvvmCross.Navigation;
using MvvmCross.ViewModels;
using NetTopologySuite.Geometries;
using Newtonsoft.Json;

namespace Cydaria.Cobalt.App.ViewModels.Shared.Popup
{
    /// <summary>
    /// Holds popup state bound by the view; PackageId, EntityType and EntityId persist between
    /// displays and feed the navigation parameters built in View.
    /// </summary>
    public class PopupViewModel : MvxNotifyPropertyChanged
    {
        private readonly IMvxNavigationService _navigationService;

        /// <summary>
        /// Attribute keys read from entity feature tables; STATUS and TYPE double as the label text
        /// shown beside their values.
        /// </summary>
        private const string ID = "Id";
        private const string VISIBLE_ID = "VisibleId";
        private const string STATUS = "Status";
        private const string TYPE = "Type";

        private Guid _packageId;
        private bool _showPopup;
        private string _title;
        private EntityType _entityType;
        private string _entityId;

        public Guid PackageId
        {
            get => _packageId;
            set => SetProperty(ref _packageId, value);
        }

        /// <summary>
        /// Starts true; the FeatureLayer overload sets it false and the entity overload sets it
        /// true on each successful display.
        /// </summary>
        private bool _showViewDetails = true;

        public bool ShowPopup
        {
            get => _showPopup;
            set => SetProperty(ref _showPopup, value);
        }

        public bool ShowViewDetails
        {
            get => _showViewDetails;
            set => SetProperty(ref _showViewDetails, value);
        }


        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        /// <summary>
        /// Set only by the entity overload; the FeatureLayer overload leaves it, so it keeps the
        /// value from the last entity popup.
        /// </summary>
        public EntityType EntityType
        {
            get => _entityType;
            set => SetProperty(ref _entityType, value);
        }

        /// <summary>
        /// Holds the tapped feature's Id attribute as text; View parses it back with new Guid,
        /// which throws if the text is null or not GUID-formatted.
        /// </summary>
        public string EntityId
        {
            get => _entityId;
            set => SetProperty(ref _entityId, value);
        }

        /// <summary>
        /// Labels and Values are parallel lists: the label at index i describes the value at index
        /// i, and every population path below builds both to the same length.
        /// </summary>
        public List<PopupLabel> Labels
        {
            get => _labels;
            set => SetProperty(ref _labels, value);
        }

        public List<PopupValue> Values
        {
            get => _values;
            set => SetProperty(ref _values, value);
        }

        public IMvxAsyncCommand ClosePopupCommand
        {
            get;
            private set;
        }

        public IMvxAsyncCommand ViewCommand
        {
            get;
            private set;
        }

        /// <summary>
        /// Initialised to empty lists so bindings see non-null collections before the first
        /// display.
        /// </summary>
        private List<PopupLabel> _labels = new List<PopupLabel>();
        private List<PopupValue> _values = new List<PopupValue>();

        public PopupViewModel(IMvxNavigationService navigationService, Guid packageId)
        {
            _navigationService = navigationService;
            PackageId = packageId;

            ClosePopupCommand = new MvxAsyncCommand(() => ClosePopup());
            ViewCommand = new MvxAsyncCommand(() => View());
        }

        /// <summary>
        /// SetProperty raises only when the value changes, so the explicit raise notifies the view
        /// even when ShowPopup was already false.
        /// </summary>
        private async Task ClosePopup()
        {
            ShowPopup = false;
            await RaisePropertyChanged(nameof(ShowPopup));
        }

        /// <summary>
        /// An EntityType not listed in the switch does nothing; each listed case passes PackageId
        /// and the parsed EntityId to that type's contents view model.
        /// </summary>
        private async Task View()
        {
            switch (EntityType)
            {
                case EntityType.GeotechnicalAsset:
                    await _navigationService.Navigate<GeotechnicalAssetContentsViewModel, GeotechnicalAssetContentsNavParam>(new GeotechnicalAssetContentsNavParam { PackageId = PackageId, GeotechnicalAssetId = new Guid(EntityId) });
                    break;
                case EntityType.InventoryItem:
                    await _navigationService.Navigate<InventoryItemContentsViewModel, InventoryItemContentsNavParam>(new InventoryItemContentsNavParam { PackageId = PackageId, InventoryItemId = new Guid(EntityId) });
                    break;
                case EntityType.ConditionItem:
                    await _navigationService.Navigate<ConditionItemContentsViewModel, ConditionItemContentsNavParam>(new ConditionItemContentsNavParam { PackageId = PackageId, ConditionItemId = new Guid(EntityId) });
                    break;
                case EntityType.InventorySet:
                    await _navigationService.Navigate<InventorySetContentsViewModel, InventorySetContentsNavParam>(new InventorySetContentsNavParam { PackageId = PackageId, InventorySetId = new Guid(EntityId) });
                    break;
                case EntityType.ConditionSet:
                    await _navigationService.Navigate<ConditionSetContentsViewModel, ConditionSetContentsNavParam>(new ConditionSetContentsNavParam { PackageId = PackageId, ConditionSetId = new Guid(EntityId) });
                    break;
                case EntityType.SlopeGeometry:
                    await _navigationService.Navigate<SlopeGeometryContentsViewModel, SlopeGeometryContentsNavParam>(new SlopeGeometryContentsNavParam { PackageId = PackageId, SlopeGeometryId = new Guid(EntityId) });
                    break;
            }
        }

        /// <summary>
        /// For a hidden layer it returns before touching state, so the previous popup content and
        /// selection remain.
        /// </summary>
        public async Task DisplayPopup(SimplePointGeometry pickedPoint, FeatureLayer layer)
        {
            if (!layer.IsVisible)
            {
                return;
            }

            // The tap becomes an NTS point; its 2-unit buffer, in the same units as x and y, is
            // passed as text to SimplePolygonStringGeometry, whose Polygon is the query area.
            var clickedPosition = new Point(new Coordinate((double)pickedPoint.x, (double)pickedPoint.y));

            QueryParameters queryParam = new QueryParameters
            {
                Geometry = new SimplePolygonStringGeometry(clickedPosition.Buffer(2).ToString()).Polygon,
                SpatialRelationship = SpatialRelationship.Intersects
            };

            // Unselecting runs before the hit query, so an earlier selection within 40000 units is
            // cleared even when the tap then hits nothing and the method returns.
            await UnselectFeatures(clickedPosition, layer);

            var queryResult = await layer.FeatureTable.QueryFeaturesAsync(queryParam);
            if(!queryResult.Any())
            {
                return;
            }

            // With several intersecting features, only the first the query returns is selected and
            // shown.
            Feature tappedFeature = queryResult.FirstOrDefault();

            layer.SelectFeature(tappedFeature);

            // Must be set before PopulatePopup, which chooses its rows by comparing Title to known
            // table names.
            Title = tappedFeature.FeatureTable.DisplayName;

            PopulatePopup(tappedFeature);

            ShowPopup = true;
            // No entity id exists for these layers, so the view-details option is turned off.
            ShowViewDetails = false;
            // The explicit raises notify the view even where a value, such as Labels replaced by
            // an equal list, was not counted as changed.
            await RaisePropertyChanged(nameof(Title));
            await RaisePropertyChanged(nameof(Labels));
            await RaisePropertyChanged(nameof(Values));
            await RaisePropertyChanged(nameof(ShowPopup));
            await RaisePropertyChanged(nameof(ShowViewDetails));
        }

        /// <summary>
        /// Queries only the collection's first table and selects in its first sublayer; the
        /// feature's Id and Status attributes, and Type for most entity types, must hold GUID text
        /// for the parsing below to succeed.
        /// </summary>
        public async Task DisplayPopup(SimplePointGeometry pickedPoint, FeatureCollectionLayer layer, EntityType entityType, IPicklistsService picklistsService)
        {
            if (!layer.IsVisible)
            {
                return;
            }

            var clickedPosition = new Point(new Coordinate((double)pickedPoint.x, (double)pickedPoint.y));

            QueryParameters queryParam = new QueryParameters
            {
                Geometry = new SimplePolygonStringGeometry(clickedPosition.Buffer(2).ToString()).Polygon,
                SpatialRelationship = SpatialRelationship.Intersects
            };

            // Same ordering as the FeatureLayer overload: prior selections are cleared before the
            // hit test.
            await UnselectFeatures(clickedPosition, layer);

            var queryResult = await layer.FeatureCollection.Tables.FirstOrDefault().QueryFeaturesAsync(queryParam);
            if (!queryResult.Any())
            {
                return;
            }

            var tappedFeature = queryResult.FirstOrDefault();

            layer.Layers.FirstOrDefault().SelectFeature(tappedFeature);

            // Stored before the picklist lookups so View later navigates to this feature's entity.
            EntityType = entityType;
            EntityId = tappedFeature.Attributes[ID].ToString();
            // The Status attribute holds a picklist id; a null result leaves the Status row's
            // value null through status?.Value.
            var status = await picklistsService.GetPicklistAsync(new Guid(tappedFeature.Attributes[STATUS].ToString()));

            // type stays null for InventorySet and ConditionSet because they read no Type
            // attribute; for example a ConditionSet shows two rows (ID, Status) while a
            // GeotechnicalAsset shows three.
            Picklist type = null;
            switch(entityType)
            {
                case EntityType.GeotechnicalAsset:
                    Title = "Geotechnical Asset";
                    type = await picklistsService.GetPicklistAsync(new Guid(tappedFeature.Attributes[TYPE].ToString()));
                    break;
                case EntityType.InventoryItem:
                    Title = "Inventory Item";
                    type = await picklistsService.GetPicklistAsync(new Guid(tappedFeature.Attributes[TYPE].ToString()));
                    break;
                case EntityType.ConditionItem:
                    Title = "Condition Item";
                    type = await picklistsService.GetPicklistAsync(new Guid(tappedFeature.Attributes[TYPE].ToString()));
                    break;
                case EntityType.InventorySet:
                    Title = "Inventory Set";
                    break;
                case EntityType.ConditionSet:
                    Title = "Condition Set";
                    break;
                case EntityType.SlopeGeometry:
                    Title = "Slope Geometry";
                    type = await picklistsService.GetPicklistAsync(new Guid(tappedFeature.Attributes[TYPE].ToString()));
                    break;
            }

            // The "ID" row shows the VisibleId attribute, while the Id attribute is kept only in
            // EntityId for navigation.
            Labels = new List<PopupLabel>
            {
                new PopupLabel("ID"),
                new PopupLabel(STATUS)
            };

            Values = new List<PopupValue>
            {
                new PopupValue(tappedFeature.Attributes[VISIBLE_ID].ToString()),
                new PopupValue(status?.Value)
            };

            // Appended to the lists just built, keeping labels and values aligned as the third
            // row.
            if (type != null)
            {
                Labels.Add(new PopupLabel(TYPE));
                Values.Add(new PopupValue(type.Value));
            }

            ShowPopup = true;
            ShowViewDetails = true;
            await RaisePropertyChanged(nameof(Title));
            await RaisePropertyChanged(nameof(Labels));
            await RaisePropertyChanged(nameof(Values));
            await RaisePropertyChanged(nameof(ShowPopup));
            await RaisePropertyChanged(nameof(ShowViewDetails));
        }

        /// <summary>
        /// Queries a 40000-unit buffer around the tap in the first table and unselects those
        /// features in the first sublayer; the query runs even when there are no sublayers, and
        /// only the unselect is skipped.
        /// </summary>
        private async Task UnselectFeatures(Point clickedPosition, FeatureCollectionLayer layer)
        {
            QueryParameters queryParam = new QueryParameters
            {
                Geometry = new SimplePolygonStringGeometry(clickedPosition.Buffer(40000).ToString()).Polygon,
                SpatialRelationship = SpatialRelationship.Intersects
            };

            var queryResult = await layer.FeatureCollection.Tables.FirstOrDefault().QueryFeaturesAsync(queryParam);

            if (layer.Layers != null && layer.Layers.Any())
            {
                layer.Layers.FirstOrDefault().UnselectFeatures(queryResult);
            }
        }

        /// <summary>
        /// Unselects every feature in the layer's table that intersects a 40000-unit buffer around
        /// the tap, so selections far from the tap are cleared too.
        /// </summary>
        private async Task UnselectFeatures(Point clickedPosition, FeatureLayer layer)
        {
            QueryParameters queryParam = new QueryParameters
            {
                Geometry = new SimplePolygonStringGeometry(clickedPosition.Buffer(40000).ToString()).Polygon,
                SpatialRelationship = SpatialRelationship.Intersects
            };

            var queryResult = await layer.FeatureTable.QueryFeaturesAsync(queryParam);

            if (layer != null)
            {
                layer.UnselectFeatures(queryResult);
            }
        }

        /// <summary>
        /// Starts with a single Name row holding Title; when Title exactly matches a known table
        /// name, case-sensitively, that branch replaces both lists, and since the names differ at
        /// most one branch applies.
        /// </summary>
        private void PopulatePopup(Feature tappedFeature)
        {
            // Shown in place of any expected attribute the feature lacks, so every label still
            // gets a value.
            string noAttributeFound = "No attribute found!";
            Labels = new List<PopupLabel> { new PopupLabel("Name") };
            Values = new List<PopupValue> { new PopupValue(Title) };

            // Both geology tables show one Type row, preferring lex_rcs_d over lex_d; for example
            // a feature with only lex_d shows that value, and one with neither shows the
            // placeholder.
            if (Title == "BGS 50k bedrock" || Title == "BGS 50k superficial")
            {
                Labels = new List<PopupLabel>
                    {
                        new PopupLabel(TYPE)
                    };

                Values = new List<PopupValue>();

                if (tappedFeature.Attributes.Keys.Contains("lex_rcs_d"))
                {
                    Values.Add(new PopupValue(tappedFeature.Attributes["lex_rcs_d"].ToString()));
                }
                else if (tappedFeature.Attributes.Keys.Contains("lex_d"))
                {
                    Values.Add(new PopupValue(tappedFeature.Attributes["lex_d"].ToString()));
                }
                else
                {
                    Values.Add(new PopupValue(noAttributeFound));
                }
            }
            // Shows the toid attribute under a ToId label, or the placeholder when the key is
            // absent.
            if (Title == "Road links")
            {
                Labels = new List<PopupLabel>
                    {
                        new PopupLabel("ToId")
                    };

                PopupValue toIdValue = tappedFeature.Attributes.Keys.Contains("toid")
                    ? new PopupValue(tappedFeature.Attributes["toid"].ToString())
                    : new PopupValue(noAttributeFound);

                Values = new List<PopupValue>
                    {
                        toIdValue
                    };
            }
            // Builds three rows, each falling back to the placeholder independently when its
            // attribute key is missing.
            if (Title == "Maintenance sections")
            {
                Labels = new List<PopupLabel>
                    {
                        new PopupLabel("Road"),
                        new PopupLabel("Section reference"),
                        new PopupLabel("Description")
                    };

                PopupValue roadValue = tappedFeature.Attributes.Keys.Contains("road")
                    ? new PopupValue(tappedFeature.Attributes["road"].ToString())
                    : new PopupValue(noAttributeFound);

                // The "Section reference" row is filled from the networksegmentiams attribute.
                PopupValue sectionReferenceValue = tappedFeature.Attributes.Keys.Contains("networksegmentiams")
                    ? new PopupValue(tappedFeature.Attributes["networksegmentiams"].ToString())
                    : new PopupValue(noAttributeFound);

                PopupValue descriptionValue = tappedFeature.Attributes.Keys.Contains("description")
                    ? new PopupValue(tappedFeature.Attributes["description"].ToString())
                    : new PopupValue(noAttributeFound);

                Values = new List<PopupValue>
                    {
                        roadValue,
                        sectionReferenceValue,
                        descriptionValue
                    };
            }
            // Marker posts show the road_num attribute under Road and the name attribute under
            // Marker Post.
            if (Title == "Marker posts")
            {
                Labels = new List<PopupLabel>
                    {
                        new PopupLabel("Road"),
                        new PopupLabel("Marker Post")
                    };

                PopupValue roadValue = tappedFeature.Attributes.Keys.Contains("road_num")
                    ? new PopupValue(tappedFeature.Attributes["road_num"].ToString())
                    : new PopupValue(noAttributeFound);

                PopupValue nameValue = tappedFeature.Attributes.Keys.Contains("name")
                    ? new PopupValue(tappedFeature.Attributes["name"].ToString())
                    : new PopupValue(noAttributeFound);

                Values = new List<PopupValue>
                    {
                        roadValue,
                        nameValue
                    };
            }
        }
    }
}
