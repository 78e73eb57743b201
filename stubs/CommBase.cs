// Stand-in for the serial-port library (COMMDRIVER.CommBase) that cannot be had here. It joins the
// driver to the project's own simulated PLC, SIMULA.SimCommModBus, which has the same members
// (CommBaseSettings, Open, Close, Send, OnRxChar, CommSettings): every byte the driver sends is
// answered by the simulator instead of a real PLC on a serial cable.
namespace COMMDRIVER
{
	public class CommBase : SIMULA.SimCommModBus {}
}
