/*
 * Lists the views the application can show: the menu and four tool views.
 */
using System;

namespace Genassemblage.Enum
{
    public enum AvailableViews
    {
        Menu,
        ArlequineFileConversionView,
        BestBreedingPairView,
        GenetcVariationManagementInGametBankView,
        SelectIndividualsInGroupSpawningView
    }
}
