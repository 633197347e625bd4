#region using

using System;
using System.IO;
using System.IO.Pipes;

using log4net;
using Shared.Core.Properties;

#endregion

namespace Shared.Core.Common
{
	/// <summary>
	///     Used to allow several processes to share messages.
	/// </summary>
	/// <remarks>
	///     This class isn't intended to serve as a client/server model, though it is possible.  This mechanism
	///     is for sending messages to another process, or even spawned processes if known.  A client/server
	///     model would first require that the newly spawned process wait for an initialization message which
	///     contained the parent process' process id so the child could then send a message back to the parent,
	///     or the call could wait for the newly spawned process to report its own process id and the parent call
	///     would spin in a thread waiting for the child process to spawn before sending a message back to the child.
	/// </remarks>
	public class NamedPipe
	{
		/// <summary>
		///     Instance member field for the MaxServerInstances property
		/// </summary>
		private int _iMaxServerInstances;

		/// <summary>
		///     Provides the value for the PipeName property
		/// </summary>
		private readonly string _strPipeName;

		/// <summary>
		///     Message sent to server and/or client when setting up the pipe to ensure that the
		///     correct pipe has been reached.
		/// </summary>
		/// <remarks>
		///     This is mostly to facilitate clients and servers across different versions.  When a connection
		///     is made, the server sends this specific string.  If the client receives something other
		///     than this string, the server must be of an incompatible version, so the client must end
		///     the connection.  Likewise, if the client sends something other, the same conclusion
		///     of incompatible versions can be made when the server receives something other.
		/// </remarks>
		private readonly string _strPipeValidationMessage;

		/// <summary>
		///     Heartbeat message sent to a server so it knows to stop the PipeServerThread
		/// </summary>
		private readonly string _strPipeHeartbeatMessage;

		/// <summary>
		///     Method to be called for dealing with messages received on a pipe on the server side
		/// </summary>
		/// <remarks>
		///     This method is responsible for returning a response to be sent back to the caller if
		///     the caller expects a response.  Otherwise, the return value is ignored
		/// </remarks>
		private readonly Func<string, string> _onMessageReceived;

		/// <summary>
		///     Flag to tell the PipeServerThread to shut down if the heartbeat message fails to get sent
		/// </summary>
		private volatile bool _bRun;

		/// <summary>
		///     Value used to ensure the pipe server thread only gets started once.
		/// </summary>
		private bool _bServerIsRunning;

		/// <summary>
		///     Gets or sets the maximum number of instances to create of the thread server process
		/// </summary>
		/// <remarks>
		///     This value is used by the server when it creates its pipe instances.
		/// </remarks>
		public int MaxServerInstances
		{
			get
			{
				return _iMaxServerInstances;
			}

			set
			{
				_iMaxServerInstances = value;
			}
		}

		/// <summary>
		///     Constructor method
		/// </summary>
		/// <param name="strPipeName">
		///     The name of the pipe to connect to
		/// </param>
		public NamedPipe(string strPipeName)
		{
			_strPipeName = strPipeName;
			_strPipeValidationMessage = strPipeName + "ValidationMessage";
			_strPipeHeartbeatMessage = strPipeName + "Heartbeat";
			MaxServerInstances = -1;
		}

		/// <summary>
		///     Constructor method
		/// </summary>
		/// <param name="strPipeName">
		///     The name of the pipe to connect to
		/// </param>
		/// <param name="onMessageReceived">
		///     The method to be called for handling messages received by the server
		/// </param>
		/// <remarks>
		///     Though the other constructor supports using the specific server and client methods differently
		///     for one-way communication, this constructor is better for two-way communication.  The server
		///     has an additional <paramref name="onMessageReceived" /> parameter that is fed each message
		///     sent to the server.  If a message is to be returned to the sender, the
		///     <paramref name="onMessageReceived" /> method should then return the string to be sent.  All that
		///     is required after construction of this object in this scenario is to call its
		///     <see cref="StartServerThread" /> method, and it will handle any two way communication.
		/// </remarks>
		public NamedPipe(string strPipeName, Func<string, string> onMessageReceived)
			: this(strPipeName)
		{
			_onMessageReceived = onMessageReceived;
		}

		/// <summary>
		///     Starts an asynchronous thread to start the pipe server
		/// </summary>
		public void StartServerThread()
		{
			CoreTools.RunAsync(this, PipeServerThread);
		}

		/// <summary>
		///     Tells the named pipe server to stop running
		/// </summary>
		/// <remarks>
		///     This method sends a dummy message to the server so that the server is never left
		///     in a WaitForConnection state, ignoring the _bRun flag.  Since the _bRun flag here
		///     is accessed from multiple threads, it is declared as volatile so that the changes
		///     in this thread will be noted by the server thread.
		/// </remarks>
		public void StopServerThread()
		{
			_bRun = false;
			SendMessage(_strPipeHeartbeatMessage);
		}

		/// <summary>
		///     This method is run by the server thread to listen for messages sent to it
		///     under the specified pipe name.
		/// </summary>
		private void PipeServerThread()
		{
			lock (this)
			{
				if (_bServerIsRunning)
				{
					return;
				}

				_bServerIsRunning = true;
				_bRun = true;
			}

			try
			{
				while (_bRun)
				{
					NamedPipeServerStream pipeStream = new NamedPipeServerStream(
						_strPipeName,
						PipeDirection.InOut,
						MaxServerInstances);

					// waiting for a connection on a server 
					// (have to wait here, as there is only direct choice when set, 
					// otherwise, there will be multiple instances waiting)
					pipeStream.WaitForConnection();

					// spin off a new thread to make sure the above code is executed immediately 
					// (both to allow multiple messages to be handled, and make sure a new 
					// instance is created above even if more than one message arrives very quickly)
					CoreTools.RunAsync(this, () =>
					{
						using (pipeStream)
						{
							try
							{
								StreamString thePipeStream = new StreamString(pipeStream);

								// validate the client by sending a message to the client
								thePipeStream.WriteString(_strPipeValidationMessage);
	
								// the message that the client sends

								string strMessage = thePipeStream.ReadString();

								if (!_strPipeHeartbeatMessage.Equals(strMessage) &&
									_onMessageReceived != null)
								{
									// check to see if this is a request message that
									// must receive a response
									string strResponse = _onMessageReceived(strMessage);

									// this method should return a response message that gets
									// sent back to whatever client sent the message
									if (strResponse != null)
									{
										thePipeStream.WriteString(strResponse);
									}
								}
							}
							catch (IOException e)
							{
								LogManager.GetLogger(typeof(NamedPipe)).Error(
									string.Format(Strings.PipeError, e.Message));
							}
							finally
							{
								pipeStream.Close();
							}
						}
					});
				}
			}
			finally
			{
				_bServerIsRunning = false;
			}
		}

		/// <summary>
		///     Sends a message to the named pipe server
		/// </summary>
		/// <param name="messageParts">
		///     The message to be sent
		/// </param>
		/// <remarks>
		///     The message parts are combined into a single newline delimited message with the
		///     StreamString.Join method before being sent.
		/// </remarks>
		public void SendMessage(params string[] messageParts)
		{
			SendMessage(StreamString.Join(messageParts));
		}

		/// <summary>
		///     Sends a message to the named pipe server
		/// </summary>
		/// <param name="message">The message to be sent</param>
		public void SendMessage(string message)
		{
			ConnectToServer(stream => stream.WriteString(message) );
		}

		/// <summary>
		///     Sends a message to the named pipe server and returns a response from
		///     the pipe server
		/// </summary>
		/// <param name="message">
		///     The message to be sent
		/// </param>
		/// <returns>
		///     The response from the server
		/// </returns>
		/// <remarks>
		///     Message cannot contain newline characters.  If you need to send a message
		///     that has newline characters, you will need to encode the message before
		///     sending, and decode the response message (assuming the response is also a
		///     message that has been encoded).
		/// </remarks>
		public string SendMessageGetResponse(string message)
		{
			string response = null;

			ConnectToServer(stream =>
			{
				stream.WriteString(message);
				response = stream.ReadString();
			});

			return response;
		}

		/// <summary>
		///     Connects to the server and calls the client passed method
		/// </summary>
		/// <param name="useConnection">
		///     The method that uses the established connection
		/// </param>
		/// <remarks>
		///     This method can be called when a client needs to do more than just send a single
		///     message to a server.  The client can do all of its processing in the
		///     passed useConnection method.
		/// </remarks>
		public void ConnectToServer(Action<StreamString> useConnection)
		{
			using (NamedPipeClientStream pipeClient = new NamedPipeClientStream(".", _strPipeName,
				PipeDirection.InOut))
			{
				CoreTools.Safely(
					this,
					() =>
					{
						pipeClient.Connect(5000);    // wait a maximum of 5 seconds

						StreamString thePipeStream = new StreamString(pipeClient);

						// the validation message that the server sends
						if (thePipeStream.ReadString() == _strPipeValidationMessage)
						{
							// call the passed method that does all the work
							if (useConnection != null)
							{
								useConnection(thePipeStream);
							}
						}
						else
						{
							LogManager.GetLogger(typeof(NamedPipe)).Error(
								string.Format(Strings.PipeInvalid));
						}
					},
					null,
					ErrorHandling.Log | ErrorHandling.Ui);
			}
		}
	}
}
