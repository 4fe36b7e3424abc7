// Plain stand-in for the ArcGIS Pro SDK: namespaces that the add-in's using directives name but
// whose types it does not use, each with one empty class so that it exists.
namespace ArcGIS.Core.Data.Raster { public class Placeholder { } }
namespace ArcGIS.Core.Internal.CIM { public class Placeholder { } }
namespace ArcGIS.Core.Internal.Geometry { public class Placeholder { } }
namespace ArcGIS.Desktop.Catalog { public class Placeholder { } }
namespace ArcGIS.Desktop.Editing { public class Placeholder { } }
namespace ArcGIS.Desktop.Internal.DataStore { public class Placeholder { } }
namespace ArcGIS.Desktop.Internal.Mapping.Controls.BasemapGallery { public class Placeholder { } }
namespace ArcGIS.Desktop.Internal.Mapping.Locate { public class Placeholder { } }
namespace ArcGIS.Desktop.Layouts { public class Placeholder { } }
namespace ArcGIS.Desktop.Mapping.Controls { public class Placeholder { } }
namespace ArcGIS.Desktop.Mapping.Events { public class Placeholder { } }
