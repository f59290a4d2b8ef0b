/*
 * Keeps two flags for the net-snmp agent, registered and running, and stores them through
 * BindableBase's Set. Register, Start, Stop and Restart each await one AgentUtilities call and
 * then Refresh, so both flags are re-read after every job instead of being set from what the job
 * was meant to do.
 */
using System.Threading.Tasks;

namespace VxSnmpConfiguration {
// View model of the main window: the agent's state and the jobs that change it.
public class MainWindowViewModel : BindableBase {

    AgentUtilities _agentUtilities = new AgentUtilities();

    bool _agentRegistered;
    public bool AgentRegistered { get { return _agentRegistered; } set { Set(ref _agentRegistered, value); } }

    bool _agentRunning;
    public bool AgentRunning { get { return _agentRunning; } set { Set(ref _agentRunning, value); } }

    public async Task Refresh() {
        AgentRegistered = await _agentUtilities.IsNetSnmpAgentRegistered();
        AgentRunning = await _agentUtilities.IsNetSnmpAgentRunning(); }

    public async Task Register() {
        await _agentUtilities.RegisterSnmpAgent();
        await Refresh(); }

    public async Task Start() {
        await _agentUtilities.StartNetSnmpAgent();
        await Refresh(); }

    public async Task Stop() {
        await _agentUtilities.StopNetSnmpAgent();
        await Refresh(); }

    public async Task Restart() {
        await _agentUtilities.RestartNetSnmpAgent();
        await Refresh(); }

}

}
