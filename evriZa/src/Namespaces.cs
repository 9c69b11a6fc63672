// Namespaces that this program's files import but take nothing from.
namespace qualelia.HardwareManagement { }
namespace qualelia.CaptureCAM.ManagerMain { }
namespace qualelia.CaptureCAM.Data { }
namespace qualelia.IO { }
