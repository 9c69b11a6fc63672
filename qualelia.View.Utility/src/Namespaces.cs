// Namespaces that files of this library import but take nothing from; empty so the usings resolve.
namespace qualelia.Data { }
namespace qualelia.Data.Model { }
namespace qualelia.Domain { }
namespace qualelia.Domain.Events { }
namespace qualelia.Domain.Groups { }
namespace qualelia.Plugins { }
namespace qualelia.View.CommonControls { }
namespace qualeliaIcons { }
