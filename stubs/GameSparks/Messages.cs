// Stand-in for GameSparks' GameSparks.Api.Messages: only imported (UserData.cs), no message is used.
namespace GameSparks.Api.Messages
{
}
