/*
 * One section of a PDF's outline, with level, order and start page. Sections form a tree both
 * through the ParentSection Guid and through the SubSections list of child objects.
 */
using System;
using System.Collections.Generic;

namespace Cydaria.Cobalt.SDK.Models.Reports.Packages
{
    public class Section
    {
        public Guid Id { get; set; }
        public string Title { get; set; }
        public int Level { get; set; }
        public int Order { get; set; }
        public int StartPage { get; set; }
        public Guid Pdf { get; set; }
        public Guid? ParentSection { get; set; }
        public List<Section> SubSections { get; set; }
    }
}
