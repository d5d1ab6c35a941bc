using Npgsql;

namespace EllaBex.Tests;

/// <summary>The site's PostgreSQL database, for setting up rows and reading what the site stored.</summary>
public static class Database
{
    public const string UserPassword = "pass-word1";
    const string Connection = "Host=127.0.0.1;Port=5432;Database=carserver;Username=ellabex;Password=ellabex";
    static readonly object Gate = new object();
    static bool fleetLoaded;

    public static object Scalar(string sql, params object[] values)
    {
        using var connection = new NpgsqlConnection(Connection);
        connection.Open();
        using var command = new NpgsqlCommand(sql, connection);
        for (int i = 0; i < values.Length; i++)
            command.Parameters.AddWithValue("p" + i, values[i]);
        return command.ExecuteScalar();
    }

    /// <summary>Loads fleet.sql once: the cars and logs that the report tests read.</summary>
    public static void LoadFleet()
    {
        lock (Gate)
        {
            if (fleetLoaded || Scalar("SELECT count(*) FROM Sites WHERE Code = 'T1'") is long n && n > 0)
            {
                fleetLoaded = true;
                return;
            }
            Scalar(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "fleet.sql")));
            fleetLoaded = true;
        }
    }

    /// <summary>A user of the given level with a name no other test uses; returns the name.</summary>
    public static string NewUser(int level, string password = UserPassword)
    {
        string name = "u" + Guid.NewGuid().ToString("N").Substring(0, 10);
        Scalar("INSERT INTO MUsers (Code, UserName, Password, Email, Name, LastName, Level, Display) VALUES (@p0, @p1, @p2, @p3, 'Test', 'User', @p4, 'Test User')",
            "C" + name.Substring(1, 5), name, password, name + "@example.com", level);
        return name;
    }
}
