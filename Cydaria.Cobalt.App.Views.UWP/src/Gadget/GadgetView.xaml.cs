/*
 * Draws a horizontal chainage chart into GadgetGrid. Inventory items, condition items, inventory
 * sets and condition sets become coloured rectangles, slope geometries become squares joined by
 * dashed lines, and the chart adds grid lines, metre labels and a GPS marker. Chainages are turned
 * into pixels through GetScaledWidth, which uses the divider and width limit set at the start of
 * GenerateGadgetView, so those two fields must be set before anything else is drawn. Each band
 * generator appends rows and advances the shared _rowsCount, and the vertical lines later take
 * their height from that count, so the order of the bands matters. Each rectangle's Name holds its
 * entity Id as a Guid string, and the press handlers and the selection and clearing methods parse
 * it back to match rectangles with view model objects and restyle their outlines.
 */
using Microsoft.Xaml.Interactions.Core;
using Cydaria.Cobalt.App.Models;
using Cydaria.Cobalt.App.ViewModels.Gadget;
using Cydaria.Cobalt.App.Views.UWP.Dialog;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.ConditionSets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventoryItems;
using Cydaria.Cobalt.SDK.Models.Geotechnical.InventorySets;
using Cydaria.Cobalt.SDK.Models.Geotechnical.SlopeGeometries;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices.WindowsRuntime;
using Windows.Foundation;
using Windows.Foundation.Collections;
using Windows.UI;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Controls.Primitives;
using Windows.UI.Xaml.Media;
using Windows.UI.Xaml.Shapes;
using MvvmCross.ViewModels;

namespace Cydaria.Cobalt.App.Views.UWP.Gadget
{
    [MvxViewFor(typeof(GadgetViewModel))]
    public sealed partial class GadgetView : PageWithInteractions
    {
        /// <summary>
        /// Next free grid row index. Each band generator places its elements from here and then
        /// advances it, and the vertical lines later take their height from it, so it must count
        /// every row added so far.
        /// </summary>
        private int _rowsCount;
        /// <summary>
        /// Cap on the scaling divider. Chainages up to this value fill the visible grid width, and
        /// longer ones make the drawing wider than the grid instead of squeezing it.
        /// </summary>
        private const int MAX_GRID_WEIGHT = 500;

        /// <summary>
        /// Pixel width of the whole chart. It is the end point of the horizontal lines and the stop
        /// point for the column lines.
        /// </summary>
        private double _gadgetWidthLimit;
        /// <summary>
        /// Chainage that maps to GadgetGrid.ActualWidth. Every scaled and descaled width divides or
        /// multiplies by it.
        /// </summary>
        private double _gadgetScalingDivider;
        private GadgetViewModel _viewModel;

        /// <summary>
        /// Pixel range that slope heights are scaled into. GetScaledHeight maps the tallest slope
        /// to this value.
        /// </summary>
        private const int RECTANGLE_HEIGHT = 60;
        private const int TOP_MARGIN = 5;
        private const int ROW_HEIGHT = 70;
        /// <summary>
        /// Drawn height of the band rectangles. With the 5 pixel TOP_MARGIN inside a 70 pixel
        /// ROW_HEIGHT, this leaves 5 pixels free under each rectangle.
        /// </summary>
        private const int ACTUAL_ROW_HEIGHT = 60;
        private const int CHAINAGES_ROW_HEIGHT = 25;
        private const int SQUARE_SIDE = 10;
        /// <summary>
        /// Slope height at which the dashed reference line is drawn. The int cast in
        /// GenerateConstantLine truncates it to 2 before scaling.
        /// </summary>
        private const double CONSTANT_LINE_HEIGHT = 2.5;
        /// <summary>
        /// Stands in for the top slope height when the tallest slope is at or below
        /// CONSTANT_LINE_HEIGHT. It keeps the scaling divisor above zero and keeps the reference
        /// line inside the row.
        /// </summary>
        private const double MIN_SLOPE_HEIGHT = 2.6;

        /// <summary>
        /// Builds the whole chart in one pass. The two scaling fields come first because every
        /// later call scales through them. Each band is then drawn and followed by a separator row.
        /// The grid lines and the label row come last because they size themselves from the final
        /// _rowsCount.
        /// </summary>
        private void GenerateGadgetView()
        {
            // Example: with Chainage 300 the divider is 300 and the width limit is the grid's
            // ActualWidth. With Chainage 2000 the divider stays at 500, and a 1000 pixel grid gets
            // a limit of 2000 * 1000 / 500 = 4000 pixels.
            _gadgetScalingDivider = (_viewModel.Chainage < MAX_GRID_WEIGHT) ? _viewModel.Chainage : MAX_GRID_WEIGHT;
            _gadgetWidthLimit = (_viewModel.Chainage < MAX_GRID_WEIGHT) ? GadgetGrid.ActualWidth :
                GetScaledWidth(_viewModel.Chainage, GadgetGrid.ActualWidth);

            if (_viewModel != null)
            {
                // The order of these calls fixes the band order from top to bottom, because each
                // call starts at the current _rowsCount.
                GenerateInventoryItems(_viewModel.InventoryItems);
                GenerateRowLine();
                GenerateConditionItems(_viewModel.ConditionItems);
                GenerateRowLine();
                GenerateInventorySets(_viewModel.InventorySets);
                GenerateRowLine();
                GenerateConditionSets(_viewModel.ConditionSets);
                GenerateRowLine();
                GenerateSlopeGeometries(_viewModel.SlopeGeometries);
                GenerateRowLine();
                GenerateColumnLines();
                GenerateChainageValues();
            }
        }

        /// <summary>
        /// Gives each inventory item its own 70 pixel row holding a blue rectangle that spans its
        /// chainage range.
        /// </summary>
        private void GenerateInventoryItems(IEnumerable<InventoryItem> inventoryItems)
        {
            List<InventoryItem> inventoryItemsList = inventoryItems.ToList();
            for (int i = 0; i < inventoryItemsList.Count; i++)
            {
                RowDefinition row = new RowDefinition
                {
                    Height = new GridLength(ROW_HEIGHT, GridUnitType.Pixel)
                };
                GadgetGrid.RowDefinitions.Add(row);

                Rectangle rectangle = new Rectangle
                {
                    Name = inventoryItemsList[i].Id.ToString(),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Fill = new SolidColorBrush(Colors.Blue),
                    Height = ACTUAL_ROW_HEIGHT
                };
                // A range whose truncated length is more than 2 gets a scaled width starting at
                // its smaller end. Any other item, including one with no end chainage, becomes a 2
                // pixel marker at its start chainage. Example: start 120 and end 80 give a length
                // of -40, so the width is the scaled 40 and the rectangle begins at 80.
                decimal startValue = 0;
                if (inventoryItemsList[i].EndChainage is not null &&
                    inventoryItemsList[i].EndChainage - inventoryItemsList[i].StartChainage is var derivedWidth && Math.Abs((int)derivedWidth.Value) > 2)
                {

                    rectangle.Width = GetScaledWidth(Math.Abs((int)derivedWidth), GadgetGrid.ActualWidth);
                    startValue = Math.Min((int)inventoryItemsList[i].StartChainage, (int)inventoryItemsList[i].EndChainage);
                }
                else
                {
                    rectangle.Width = 2;
                    startValue = (int)inventoryItemsList[i].StartChainage;
                }
                // X places the rectangle at its start chainage, and Y lowers it by the top margin
                // inside its row. The int casts truncate chainages to whole numbers.
                rectangle.RenderTransform = new TranslateTransform { X = GetScaledWidth((int)startValue, GadgetGrid.ActualWidth), Y = TOP_MARGIN };
                // The handler reads the Id back from the rectangle's Name, so Name must stay the
                // entity Id.
                rectangle.PointerPressed += OnInventoryItemPressed;

                GadgetGrid.Children.Add(rectangle);
                // The row index is the band's first row plus the item's position, which matches
                // the row just added for this item.
                Grid.SetRow(rectangle, i + _rowsCount);
            }
            // An empty band still takes one blank row, so the separator lines and the later bands
            // keep their layout.
            if (!inventoryItemsList.Any())
            {
                RowDefinition row = new RowDefinition
                {
                    Height = new GridLength(ROW_HEIGHT, GridUnitType.Pixel)
                };
                GadgetGrid.RowDefinitions.Add(row);
            }
            // Advances the counter by exactly the number of rows this band added.
            _rowsCount += inventoryItemsList.Any() ? inventoryItemsList.Count : 1; 
        }

        /// <summary>
        /// Uses the same layout as the inventory items but in green. A condition item may also lack
        /// a start chainage.
        /// </summary>
        private void GenerateConditionItems(IEnumerable<ConditionItem> conditionItems)
        {
            List<ConditionItem> conditionItemsList = conditionItems.ToList();
            for (int i = 0; i < conditionItemsList.Count; i++)
            {
                RowDefinition row = new RowDefinition
                {
                    Height = new GridLength(ROW_HEIGHT, GridUnitType.Pixel)
                };
                GadgetGrid.RowDefinitions.Add(row);

                Rectangle rectangle = new Rectangle
                {
                    Name = conditionItemsList[i].Id.ToString(),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Fill = new SolidColorBrush(Colors.Green),
                    Height = ACTUAL_ROW_HEIGHT
                };
                decimal startValue = 0;
                // A ranged rectangle needs both chainages to be present.
                if (conditionItemsList[i].EndChainage is not null && conditionItemsList[i].StartChainage is not null && 
                    conditionItemsList[i].EndChainage - conditionItemsList[i].StartChainage is var derivedWidth && Math.Abs((int)derivedWidth.Value) > 2)
                {
                    rectangle.Width = GetScaledWidth(Math.Abs((int)derivedWidth), GadgetGrid.ActualWidth);
                    startValue = Math.Min((int)conditionItemsList[i].StartChainage, (int)conditionItemsList[i].EndChainage);
                }
                else
                {
                    rectangle.Width = 2;
                    // The start falls back in three steps: the item's own start chainage, then the
                    // start chainage of the inventory item whose Id matches its InventoryItem
                    // reference, then 0.
                    startValue = conditionItemsList[i].StartChainage ??
                        _viewModel.InventoryItems.ToList().FirstOrDefault(item => item.Id == conditionItemsList[i].InventoryItem.Value)?.StartChainage ?? 0;
                }

                rectangle.RenderTransform = new TranslateTransform { X = GetScaledWidth((int)startValue, GadgetGrid.ActualWidth), Y = TOP_MARGIN };
                rectangle.PointerPressed += OnConditionItemPressed;
                
                GadgetGrid.Children.Add(rectangle);
                Grid.SetRow(rectangle, i + _rowsCount);
            }
            if (!conditionItemsList.Any())
            {
                RowDefinition row = new RowDefinition
                {
                    Height = new GridLength(ROW_HEIGHT, GridUnitType.Pixel)
                };
                GadgetGrid.RowDefinitions.Add(row);
            }
            _rowsCount += conditionItemsList.Any() ? conditionItemsList.Count : 1;
        }

        private void GenerateInventorySets(IEnumerable<InventorySet> inventorySets)
        {
            // Only sets that have a geometry are drawn. The others get no row and are not counted.
            List<InventorySet> inventorySetsList = inventorySets.Where(i => i.Geometry is not null).ToList();
            for (int i = 0; i < inventorySetsList.Count; i++)
            {
                RowDefinition row = new RowDefinition
                {
                    Height = new GridLength(ROW_HEIGHT, GridUnitType.Pixel)
                };
                GadgetGrid.RowDefinitions.Add(row);

                Rectangle rectangle = new Rectangle
                {
                    Name = inventorySetsList[i].Id.ToString(),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Fill = new SolidColorBrush(Colors.DarkMagenta),
                    Height = ACTUAL_ROW_HEIGHT,
                };
                // There is no minimum width here. The rectangle spans the scaled absolute range
                // and is placed at StartChainage, not at the smaller end.
                rectangle.Width = GetScaledWidth(Math.Abs((int)(inventorySetsList[i].EndChainage - inventorySetsList[i].StartChainage)), GadgetGrid.ActualWidth);
                rectangle.RenderTransform = new TranslateTransform { X = GetScaledWidth((int)inventorySetsList[i].StartChainage, GadgetGrid.ActualWidth), Y = TOP_MARGIN };
                rectangle.PointerPressed += OnInventorySetPressed;

                GadgetGrid.Children.Add(rectangle);
                Grid.SetRow(rectangle, i + _rowsCount);
            }
            if (!inventorySetsList.Any())
            {
                RowDefinition row = new RowDefinition
                {
                    Height = new GridLength(ROW_HEIGHT, GridUnitType.Pixel)
                };
                GadgetGrid.RowDefinitions.Add(row);
            }
            _rowsCount += inventorySetsList.Any() ? inventorySetsList.Count : 1;
        }

        /// <summary>
        /// Uses the same layout as the inventory sets in dark turquoise, again skipping sets
        /// without a geometry.
        /// </summary>
        private void GenerateConditionSets(IEnumerable<ConditionSet> conditionSets)
        {
            List<ConditionSet> conditionSetsList = conditionSets.Where(c => c.Geometry is not null).ToList();
            for (int i = 0; i < conditionSetsList.Count; i++)
            {
                RowDefinition row = new RowDefinition
                {
                    Height = new GridLength(ROW_HEIGHT, GridUnitType.Pixel)
                };
                GadgetGrid.RowDefinitions.Add(row);

                Rectangle rectangle = new Rectangle
                {
                    Name = conditionSetsList[i].Id.ToString(),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Fill = new SolidColorBrush(Colors.DarkTurquoise),
                    Height = ACTUAL_ROW_HEIGHT
                };
                rectangle.Width = GetScaledWidth(Math.Abs((int)(conditionSetsList[i].EndChainage - conditionSetsList[i].StartChainage)), GadgetGrid.ActualWidth);
                rectangle.RenderTransform = new TranslateTransform
                {
                    X = GetScaledWidth((int)conditionSetsList[i].StartChainage, GadgetGrid.ActualWidth),
                    Y = TOP_MARGIN
                };
                rectangle.PointerPressed += OnConditionSetPressed;

                GadgetGrid.Children.Add(rectangle);
                Grid.SetRow(rectangle, i + _rowsCount);
            }
            if (!conditionSetsList.Any())
            {
                RowDefinition row = new RowDefinition
                {
                    Height = new GridLength(ROW_HEIGHT, GridUnitType.Pixel)
                };
                GadgetGrid.RowDefinitions.Add(row);
            }
            _rowsCount += conditionSetsList.Any() ? conditionSetsList.Count : 1;
        }

        /// <summary>
        /// Draws every slope geometry into one row. Each point gets a 10 pixel square at its
        /// chainage and height, dashed lines join the points in chainage order, and the constant
        /// reference line is added last.
        /// </summary>
        private void GenerateSlopeGeometries(IEnumerable<SlopeGeometry> slopeGeometries)
        {
            List<SlopeGeometry> slopeGeometriesList = slopeGeometries.ToList();
            // The tallest height sets the vertical scale and maps to the top of the 60 pixel
            // range. Example: heights 10 and 4 give a top of 10, so height 4 scales to 24 pixels
            // and its square sits at Y = 5 + 60 - 24 = 41.
            double topSlopeHeight = slopeGeometriesList.Any() ? (double)slopeGeometriesList.Select(s => s.Height).Max() : 0;
            // Any top at or under 2.5, including 0 for an empty list, becomes 2.6. This keeps the
            // divisor in GetScaledHeight above zero and above the reference line height.
            topSlopeHeight = (topSlopeHeight <= CONSTANT_LINE_HEIGHT) ? MIN_SLOPE_HEIGHT : topSlopeHeight;
            // The whole band uses one row, which is added even when the list is empty.
            RowDefinition row = new RowDefinition
            {
                Height = new GridLength(ROW_HEIGHT, GridUnitType.Pixel)
            };
            GadgetGrid.RowDefinitions.Add(row);
            for (int i = 0; i < slopeGeometriesList.Count; i++)
            {
                Rectangle rectangle = new Rectangle
                {
                    Name = slopeGeometriesList[i].Id.ToString(),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Fill = new SolidColorBrush(Colors.DarkOrange),
                    Height = SQUARE_SIDE,
                    Width = SQUARE_SIDE
                };
                // Points without a chainage get no transform and stay at the row's top-left
                // corner.
                if (slopeGeometriesList[i].Chainage is not null)
                {
                    // An end-type point is shifted left by one square side, so its square ends at
                    // its chainage instead of starting there.
                    bool isEndSlopeGeometry = slopeGeometriesList[i].Type == _viewModel.EndSlopeGeometryPicklistId;
                    double scaledChainage = GetScaledWidth((int)slopeGeometriesList[i].Chainage.Value, GadgetGrid.ActualWidth);
                    rectangle.RenderTransform = new TranslateTransform
                    {
                        X = isEndSlopeGeometry ? scaledChainage - SQUARE_SIDE : scaledChainage,
                        Y = TOP_MARGIN + (RECTANGLE_HEIGHT - GetScaledHeight((int)slopeGeometriesList[i].Height.Value, topSlopeHeight))
                    };
                }
                rectangle.PointerPressed += OnSlopeGeometryPressed;
                
                GadgetGrid.Children.Add(rectangle);
                // All squares share the band's single row.
                Grid.SetRow(rectangle, _rowsCount);
            }
            // Sorting makes each line join neighbours along the chainage axis, and points without
            // a chainage sort first. A pair where either side lacks a chainage is skipped, which
            // leaves a gap in the line.
            slopeGeometriesList = slopeGeometriesList.OrderBy(s => s.Chainage).ToList();
            for (int i = 0; i < slopeGeometriesList.Count - 1; i++)
            {
                if (slopeGeometriesList[i].Chainage is not null && slopeGeometriesList[i + 1].Chainage is not null)
                {
                    // Line ends use the same Y formula as the squares, and the transform below
                    // adds the top margin. As a result each line meets the top edge of a square at
                    // its chainage.
                    Line line = new Line
                    {
                        X1 = GetScaledWidth((int)slopeGeometriesList[i].Chainage.Value, GadgetGrid.ActualWidth),
                        Y1 = RECTANGLE_HEIGHT - GetScaledHeight((int)slopeGeometriesList[i].Height.Value, topSlopeHeight),
                        X2 = GetScaledWidth((int)slopeGeometriesList[i + 1].Chainage.Value, GadgetGrid.ActualWidth),
                        Y2 = RECTANGLE_HEIGHT - GetScaledHeight((int)slopeGeometriesList[i + 1].Height.Value, topSlopeHeight),
                        HorizontalAlignment = HorizontalAlignment.Left,
                        VerticalAlignment = VerticalAlignment.Top,
                        Stroke = new SolidColorBrush(Colors.LightCoral),
                        StrokeThickness = 3,
                        StrokeDashArray = new DoubleCollection { 2, 2 }
                    };
                    line.RenderTransform = new TranslateTransform { Y = TOP_MARGIN };

                    GadgetGrid.Children.Add(line);
                    Grid.SetRow(line, _rowsCount);
                }
            }
            // The reference line is added after the points and lines, so it is drawn over them.
            GenerateConstantLine(topSlopeHeight);  
            // The band used a single row, so the counter advances by one.
            ++_rowsCount;
        }

        /// <summary>
        /// Draws a dark olive dashed line across the full chart width at the constant slope height,
        /// scaled by the same top height as the points. Example: with a top height of 10, the
        /// truncated 2 scales to 12 pixels, so the line sits at 60 - 12 = 48 plus the 5 pixel
        /// margin.
        /// </summary>
        private void GenerateConstantLine(double topSlopeHeight)
        {
            Line line = new Line
            {
                X1 = 0,
                Y1 = RECTANGLE_HEIGHT - GetScaledHeight((int)CONSTANT_LINE_HEIGHT, topSlopeHeight),
                X2 = _gadgetWidthLimit,
                Y2 = RECTANGLE_HEIGHT - GetScaledHeight((int)CONSTANT_LINE_HEIGHT, topSlopeHeight),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Stroke = new SolidColorBrush(Colors.DarkOliveGreen),
                StrokeThickness = 3,
                StrokeDashArray = new DoubleCollection { 4, 2 }
            };
            line.RenderTransform = new TranslateTransform { Y = TOP_MARGIN };
            GadgetGrid.Children.Add(line);
            Grid.SetRow(line, _rowsCount);
        }

        /// <summary>
        /// Replaces the red dashed vertical line that marks the GPS chainage.
        /// </summary>
        private void DisplayGpsLine()
        {
            // Only the last child is checked. The previous marker is removed only when nothing has
            // been added to the grid after it.
            if (GadgetGrid.Children.LastOrDefault() is Shape element && element.Tag?.ToString() == "GpsLine")
            {
                GadgetGrid.Children.Remove(element);
            }
            double gpsCoordinateScaled = GetScaledWidth(_viewModel.GpsChainage, GadgetGrid.ActualWidth);
            // The line height matches the column lines: ROW_HEIGHT times the number of band rows,
            // since _rowsCount - 5 drops the five separator rows.
            Line line = new Line
            {
                Tag = "GpsLine",
                X1 = gpsCoordinateScaled,
                Y1 = 0,
                X2 = gpsCoordinateScaled,
                Y2 = ROW_HEIGHT * (_rowsCount - 5),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Stroke = new SolidColorBrush(Colors.Red),
                StrokeThickness = 3,
                StrokeDashArray = new DoubleCollection { 4, 2 }
            };
            GadgetGrid.Children.Add(line);
            Grid.SetRow(line, 0);
            Grid.SetRowSpan(line, _rowsCount);
        }

        /// <summary>
        /// Draws a thin vertical line every 100 chainage units up to the width limit, with a label
        /// under each one, plus labels for 0 and for the full chainage.
        /// </summary>
        private void GenerateColumnLines()
        {
            // Labels sit in row 0 and are translated down to just below the band rows. Example: 2
            // inventory items, 1 inventory set and empty condition bands give 2 + 1 + 1 + 1 + 1 =
            // 6 band rows and a _rowsCount of 11. The lines are then 420 pixels tall and the
            // labels start at Y 422.
            GenerateChainageValue("0", 0, ROW_HEIGHT * (_rowsCount - 5) + 2);
            // Example: a 1000 pixel grid with Chainage 300 gives an increment of about 333.3
            // pixels. Lines fall near 333 and 667, and the loop stops before 1000.
            double increment = GetScaledWidth(100, GadgetGrid.ActualWidth);
            for (double columnPosition = increment; columnPosition < _gadgetWidthLimit; columnPosition += increment)
            {
                Line line = new Line
                {
                    X1 = columnPosition,
                    Y1 = 0,
                    X2 = columnPosition,
                    Y2 = ROW_HEIGHT * (_rowsCount - 5),
                    HorizontalAlignment = HorizontalAlignment.Left,
                    VerticalAlignment = VerticalAlignment.Top,
                    Stroke = new SolidColorBrush(Colors.Black),
                    StrokeThickness = 0.5
                };
                GadgetGrid.Children.Add(line);
                Grid.SetRow(line, 0);
                Grid.SetRowSpan(line, _rowsCount);

                // Each label converts its pixel position back to a chainage, so it shows the
                // chainage at which its line stands.
                GenerateChainageValue(GetDescaledWidth(columnPosition, GadgetGrid.ActualWidth).ToString(), columnPosition, ROW_HEIGHT * (_rowsCount - 5) + 2);
            }
            double lastChainages = GetScaledWidth(_viewModel.Chainage, GadgetGrid.ActualWidth);
            // The end label is moved 35 pixels left of the scaled full chainage, so its text
            // starts before the chart's right end.
            GenerateChainageValue(GetDescaledWidth(lastChainages, GadgetGrid.ActualWidth).ToString(), lastChainages - 35, ROW_HEIGHT * (_rowsCount - 5) + 2);
        }

        /// <summary>
        /// Adds a text block with a " (m)" suffix to row 0 and positions it only by translation.
        /// The caller supplies the pixel coordinates.
        /// </summary>
        private void GenerateChainageValue(string text, double x, double y)
        {
            TextBlock textBlock = new TextBlock
            {
                Text = text + " (m)"
            };
            textBlock.RenderTransform = new TranslateTransform { X = x, Y = y };

            GadgetGrid.Children.Add(textBlock);
            Grid.SetRow(textBlock, 0);
        }

        /// <summary>
        /// Adds an auto-height row and a thin black separator line across the chart width.
        /// </summary>
        private void GenerateRowLine()
        {
            RowDefinition row = new RowDefinition
            {
                Height = new GridLength(3, GridUnitType.Auto)
            };
            GadgetGrid.RowDefinitions.Add(row);

            Line line = new Line
            {
                X1 = 0,
                Y1 = 1,
                X2 = _gadgetWidthLimit,
                Y2 = 1,
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top,
                Stroke = new SolidColorBrush(Colors.Black),
                StrokeThickness = 0.5
            };
            GadgetGrid.Children.Add(line);

            // The counter is advanced before the line's row is set. The line therefore goes to the
            // index where the next band starts, and later bands index past the added row.
            _rowsCount++;
            Grid.SetRow(line, _rowsCount);
        }

        /// <summary>
        /// Adds a 25 pixel row after all bands, which leaves room for the labels translated below
        /// the band rows.
        /// </summary>
        private void GenerateChainageValues()
        {
            RowDefinition row = new RowDefinition
            {
                Height = new GridLength(CHAINAGES_ROW_HEIGHT, GridUnitType.Pixel)
            };
            GadgetGrid.RowDefinitions.Add(row);
        }

        /// <summary>
        /// Maps a chainage to pixels, with _gadgetScalingDivider mapping to the full grid width.
        /// Example: a divider of 300 and a width of 1000 turn chainage 150 into 500 pixels.
        /// </summary>
        private double GetScaledWidth(int inputValue, double actualWidth)
        {
            return inputValue * actualWidth / _gadgetScalingDivider;
        }

        /// <summary>
        /// Inverse of GetScaledWidth. It returns a double, so a label built from it may show a
        /// fractional value.
        /// </summary>
        private double GetDescaledWidth(double scaledWidth, double actualWidth)
        {
            return scaledWidth * _gadgetScalingDivider / actualWidth;
        }

        /// <summary>
        /// Maps a slope height to pixels so that topHeight becomes RECTANGLE_HEIGHT. Callers
        /// subtract the result from 60 because Y grows downward.
        /// </summary>
        private double GetScaledHeight(int inputValue, double topHeight)
        {
            return inputValue * RECTANGLE_HEIGHT / topHeight;
        }

        /// <summary>
        /// Removes the outline from every rectangle except the one whose Id equals exceptionGuid;
        /// with no exception, all outlines are cleared. Only children whose exact type is Rectangle
        /// are touched, so lines and labels are skipped.
        /// </summary>
        private void ClearSelection(Guid? exceptionGuid = null)
        {
            foreach (UIElement child in GadgetGrid.Children)
            {
                if (child.GetType() == typeof(Rectangle))
                {
                    if (exceptionGuid != null && new Guid((child as Rectangle).Name) == exceptionGuid)
                    {
                        continue;
                    }
                    (child as Rectangle).Stroke = null;
                    (child as Rectangle).StrokeDashArray = null;
                }
            }
        }

        /// <summary>
        /// Clears the dash pattern on every rectangle but removes the stroke only from rectangles
        /// whose Id is in guids. An unlisted rectangle with a dashed outline is left with a solid
        /// one.
        /// </summary>
        private void ClearSelected(IEnumerable<Guid> guids)
        {
            foreach (UIElement element in GadgetGrid.Children)
            {
                if (element is Rectangle rectangle)
                {
                    rectangle.StrokeDashArray = null;
                    if (guids.Contains(Guid.Parse(rectangle.Name)))
                    {
                        rectangle.Stroke = null;
                    }
                }
            }
        }

        /// <summary>
        /// Gives the listed rectangles a black 3 pixel dashed outline. Rectangles whose Id is
        /// already a key in the view model's SelectedObjects are skipped, so their existing
        /// selection outline is kept.
        /// </summary>
        private void SelectRelatedElements(IEnumerable<Guid> guids)
        {
            foreach (UIElement element in GadgetGrid.Children)
            {
                if (element is Rectangle rectangle && guids.Contains(Guid.Parse(rectangle.Name))
                    && !_viewModel.SelectedObjects.Keys.Contains(Guid.Parse(rectangle.Name)))
                {
                    rectangle.Stroke = new SolidColorBrush(Colors.Black);
                    rectangle.StrokeThickness = 3;
                    rectangle.StrokeDashArray = new DoubleCollection { 6, 3 };
                }
            }
        }

        /// <summary>
        /// Applies the outline from SelectRectangleCustom to the listed rectangles that are not
        /// already in SelectedObjects.
        /// </summary>
        private void SelectElements(IEnumerable<Guid> guids, string type)
        {
            foreach (UIElement element in GadgetGrid.Children)
            {
                if (element.GetType() == typeof(Rectangle) && guids.Contains(new Guid((element as Rectangle).Name))
                    && !_viewModel.SelectedObjects.Keys.Contains(new Guid((element as Rectangle).Name)))
                {
                    Rectangle selectedRectangle = element as Rectangle;
                    SelectRectangleCustom(selectedRectangle, type);
                }
            }
        }

        /// <summary>
        /// Outlines the pressed rectangle at once, then passes its Id and entity type to the view
        /// model. The handlers below differ only in the type they pass.
        /// </summary>
        private async void OnInventoryItemPressed(object sender, RoutedEventArgs e)
        {
            Rectangle selectedRectangle = sender as Rectangle;
            SelectRectangle(selectedRectangle);
            Guid selectedGuid = new Guid((sender as Rectangle).Name);
            await _viewModel.OnObjectClicked(selectedGuid, EntityType.InventoryItem);
        }

        private async void OnConditionItemPressed(object sender, RoutedEventArgs e)
        {
            Rectangle selectedRectangle = sender as Rectangle;
            SelectRectangle(selectedRectangle);
            Guid selectedGuid = new Guid((sender as Rectangle).Name);
            await _viewModel.OnObjectClicked(selectedGuid, EntityType.ConditionItem);
        }

        private async void OnInventorySetPressed(object sender, RoutedEventArgs e)
        {
            Rectangle selectedRectangle = sender as Rectangle;
            SelectRectangle(selectedRectangle);
            Guid selectedGuid = new Guid((sender as Rectangle).Name);
            await _viewModel.OnObjectClicked(selectedGuid, EntityType.InventorySet);
        }

        private async void OnConditionSetPressed(object sender, RoutedEventArgs e)
        {
            Rectangle selectedRectangle = sender as Rectangle;
            SelectRectangle(selectedRectangle);
            Guid selectedGuid = new Guid((sender as Rectangle).Name);
            await _viewModel.OnObjectClicked(selectedGuid, EntityType.ConditionSet);
        }

        private async void OnSlopeGeometryPressed(object sender, RoutedEventArgs e)
        {
            Rectangle selectedRectangle = sender as Rectangle;
            SelectRectangle(selectedRectangle);
            Guid selectedGuid = new Guid((sender as Rectangle).Name);
            await _viewModel.OnObjectClicked(selectedGuid, EntityType.SlopeGeometry);
        }

        /// <summary>
        /// Sets a solid black 3 pixel outline. Clearing the dash array turns a dashed
        /// related-element outline into a plain selection outline.
        /// </summary>
        private void SelectRectangle(Rectangle selectedRectangle)
        {
            selectedRectangle.Stroke = new SolidColorBrush(Colors.Black);
            selectedRectangle.StrokeThickness = 3;
            selectedRectangle.StrokeDashArray = null;
        }

        /// <summary>
        /// "Warning" gives a purple outline, "Error" red, and any other string black. The 5 pixel
        /// width and the dash pattern are the same for every type.
        /// </summary>
        private void SelectRectangleCustom(Rectangle selectedRectangle, string type)
        {
            switch(type)
            {
                case "Warning":
                    selectedRectangle.Stroke = new SolidColorBrush(Colors.Purple);
                    break;
                case "Error":
                    selectedRectangle.Stroke = new SolidColorBrush(Colors.Red);
                    break;
                default:
                    selectedRectangle.Stroke = new SolidColorBrush(Colors.Black);
                    break;
            }
            selectedRectangle.StrokeThickness = 5;
            selectedRectangle.StrokeDashArray = new DoubleCollection { 4, 1, 1, 1, 1, 1 };
        }
    }
}
