// Stand-in for the connectivity-check asset: ConnectionTester tries a TCP connect to a host
// (port 80 unless the host says "host:port") with a short timeout and keeps the result on itself.
// When the environment variable CONNECTION_TEST_HOST is set, that host is tested instead.
using System;
using System.Net.Sockets;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;

public class ConnectionTester : MonoBehaviour
{
    public string host;
    public volatile bool isDone;
    public volatile bool isConnected;

    public static ConnectionTester GetInstance(GameObject go)
    {
        ConnectionTester tester = go.GetComponent<ConnectionTester>();
        if (tester == null)
        {
            tester = go.AddComponent<ConnectionTester>();
        }
        return tester;
    }

    public ConnectionTester ipToTest(string host)
    {
        string setting = Environment.GetEnvironmentVariable("CONNECTION_TEST_HOST");
        this.host = string.IsNullOrEmpty(setting) ? host : setting;
        isDone = isConnected = false;
        string[] parts = this.host.Split(':');
        int port = parts.Length > 1 ? int.Parse(parts[1]) : 80;
        Task.Run(() => Test(parts[0], port));
        return this;
    }

    async Task Test(string address, int port)
    {
        try
        {
            using (var client = new TcpClient())
            using (var timeout = new CancellationTokenSource(2000))
            {
                await client.ConnectAsync(address, port, timeout.Token);
                isConnected = true;
            }
        }
        catch (Exception e)
        {
            Debug.Log("ConnectionTester: " + address + ":" + port + " is not reachable (" + e.Message + ")");
        }
        isDone = true;
    }
}
