/*
 * Runs the sign-in flow once against a freshly built store and prints each result. It rebuilds the
 * database from schema.sql, stores one account, registers a user in it, signs in, renews the
 * tokens and logs out. Each step needs the one before it: registration needs the account, and
 * renew and logout act on the refresh token that sign-in stored.
 */
using ApplicationManager;
using ApplicationManager.JWTMiddleWare;
using IdServer;
using Microsoft.Data.Sqlite;
using StoreManager;
using System;
using System.Configuration;
using System.IO;

string connectionString = ConfigurationManager.AppSettings["MasterStoreConnectionString"];
// Deleting the file lets each run start empty; otherwise a second run would find the user name
// already taken.
File.Delete(new SqliteConnectionStringBuilder(connectionString).DataSource);
SqlAdapter db = new SqlAdapter();
db.setConnectionString(connectionString);
db.execute(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "schema.sql")), new());

new AccountMgr().set(new Account() { accountId = 1, accountName = "acme", companyName = "Acme Ltd", languageId = 1 });
SessionInfo session = new SessionInfo() { accountId = 1, languageId = 1 };
Console.WriteLine("register: " + new IdentifierCtrl().set(session, new Identifier() { userName = "ann@acme.example", password = "secret", accountId = 1, userId = 7 }));

JWTView jwt = (JWTView)new IdentifierCtrl().signIn("ann@acme.example", "secret");
Console.WriteLine("signIn: " + jwt.companyName + "\n  access " + jwt.accessToken + "\n  refresh " + jwt.refreshToken);
new TokenCtrl().renew(jwt);
Console.WriteLine("renew:\n  access " + jwt.accessToken + "\n  refresh " + jwt.refreshToken);
new TokenCtrl().logout(jwt.refreshToken);
Console.WriteLine("logout: refresh token black-listed " + new TokenMgr().get(jwt.refreshToken).bl);
